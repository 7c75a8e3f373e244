/*
 * Window for the item bag. The content is built once and kept, and each show pushes the stored
 * callback and filter into it before calling Init.
 */
using System;
using UnityEngine;

public class UIItemBagWindow : UIWindowController
{
    public const string path = "UILocal/UIItemBag";
    private UIItemBag content;
    private UIPanel panel;

    private Action<Item> m_Action;
    private Bag.UseItemType m_UseItemType;

    protected override UIPanel Panel
    {
        get
        {
            return panel;
        }
    }

    /// <summary>
    /// Call before ShowWindow; the values are only read in onShow.
    /// </summary>
    public void SetData(Action<Item> action, Bag.UseItemType useItemType)
    {
        m_Action = action;
        m_UseItemType = useItemType;
    }

    protected override void onInitialize()
    {
        if (content == null)
        {
            GameObject contentObj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (contentObj != null)
            {
                content = contentObj.GetComponent<UIItemBag>();
            }
            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
            }
        }
    }

    protected override void onShow()
    {
        if (content != null)
        {
            content.gameObject.SetActive(true);
            content.SetData(m_Action, m_UseItemType);
            content.Init();
        }
    }

    /// <summary>
    /// Clears the callback here and in the content, so a later show without SetData lists items
    /// with no callback.
    /// </summary>
    protected override void onHide()
    {
        if (content != null)
        {
            content.OnHide();
            m_Action = null;
            content.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the content one depth above the window's value.
    /// </summary>
    protected override void onSetDepth(int value)
    {
        if (content != null)
        {
            content.SetDepth(value + 1);
        }
    }

    public override void Destroy()
    {
        if (content != null)
        {
            Destroy(content.gameObject);
        }
    }
}
