/*
 * Window controller for the UIBag prefab. SetData stores a mercenary and an equipment type, and
 * each onShow passes them to the content. SetData is therefore expected before showing, or the
 * content receives the fields' default values.
 */
using UnityEngine;

/// <summary>
/// 背包窗口
/// </summary>
public class UIBagWindow : UIWindowController
{
    public const string path = "UILocal/UIBag";

    private UIBag content;
    private UIPanel panel;

    private Mercenary m_Mercenary;
    private EquipmentType m_Type;

    public void SetData(Mercenary mercenary, EquipmentType type)
    {
        m_Mercenary = mercenary;
        m_Type = type;
    }

    protected override void onInitialize()
    {
        // Unlike the bag list window, no Init is called on the content here.
        if (content == null)
        {
            GameObject obj = uiManager.InstantiateContent(
                Resources.Load<GameObject>(path), GetType().FullName);

            if (obj != null)
            {
                content = obj.GetComponent<UIBag>();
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
            content.SetData(m_Mercenary, m_Type);
        }
    }

    protected override void onHide()
    {
        if (content != null)
        {
            content.OnHide();
            content.gameObject.SetActive(false);
        }
    }

    protected override UIPanel Panel
    {
        get
        { return panel; }
    }

    protected override void onSetDepth(int value)
    {
        if (content != null)
        {
            // The content gets a depth one above the value passed in.
            content.SetDepth(value + 1);
        }
    }

    public override void Destroy()
    {
        if (content != null)
        {
            GameObject.Destroy(content.gameObject);
        }
    }
}
