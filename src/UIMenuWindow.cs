/*
 * Window for the menu bar. The content is built once in onInitialize and kept between shows by
 * toggling it active, and its music starter is published through the static PlayMusic.
 */
using System;
using UnityEngine;

public class UIMenuWindow : UIWindowController
{
    /// <summary>
    /// Null until the first initialization builds the content; shared across all instances.
    /// </summary>
    public static Action PlayMusic = null;
    public const string path = "UILocal/UIMenu";
    public UIMenu content;
    private UIPanel panel;

    protected override void onInitialize()
    {
        if (content == null)
        {
            var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (obj != null)
            {
                content = obj.GetComponent<UIMenu>();
            }

            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                PlayMusic = content.Init();
            }
        }
    }

    /// <summary>
    /// Refreshes the labels from the given save, or from the stored save when null; does nothing
    /// before the content exists.
    /// </summary>
    public void UpdateData(SaveData data = null)
    {
        if (content != null)
        {
            content.UpdateData(data);
        }
    }

    protected override void onShow()
    {
        if (content != null)
        {
            content.gameObject.SetActive(true);
        }
    }

    protected override void onHide()
    {
        if (content != null)
        {
            content.gameObject.SetActive(false);
        }
    }

    protected override UIPanel Panel
    {
        get
        {
            return panel;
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
