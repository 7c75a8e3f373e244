/*
 * Hosts the fusion screen. SetData stores the equipment, a hide callback and an optional
 * mercenary, and onShow builds the content once, passing it that equipment and this window.
 */
using System;
using UnityEngine;

public class UIFusionWindow : UIWindowController
{
    public const string path = "UILocal/UIFusion";
    private UIFusion content;
    private UIPanel panel;

    protected override UIPanel Panel
    {
        get
        {
            return panel;
        }
    }

    /// <summary>
    /// Null when the equipment does not belong to a mercenary; UIFusion then skips the requirement
    /// check.
    /// </summary>
    public Mercenary GetMercenary
    {
        get
        {
            return m_Mercenary;
        }
    }

    private EquipmentData m_EquipmentData;
    private Action m_HideAction;
    private Mercenary m_Mercenary;

    /// <summary>
    /// Must be called before showing, since onShow reads these fields when it builds the content.
    /// </summary>
    public void SetData(EquipmentData data, Action hideAction, Mercenary mercenary = null)
    {
        m_EquipmentData = data;
        m_HideAction = hideAction;
        m_Mercenary = mercenary;
    }

    protected override void onShow()
    {
        if (content == null)
        {
            GameObject contentObj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (contentObj != null)
            {
                content = contentObj.GetComponent<UIFusion>();
            }
            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                content.Init(m_EquipmentData, this);
            }
        }     
    }

    /// <summary>
    /// Destroys the content and runs the hide callback at most once; a destroyed Unity object
    /// compares equal to null, so the next show builds fresh content.
    /// </summary>
    protected override void onHide()
    {
        if (content != null)
        {
            Destroy();
            if (m_HideAction != null)
            {
                m_HideAction();
                m_HideAction = null;
            }
        }
    }

    public override void Destroy()
    {
        if (content != null)
        {
            Destroy(content.gameObject);
        }
    }

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get(content.gameObject);
    }
}
