/*
 * Window controller for the combat record. It builds the content on show and, on hide, returns its
 * rows to the pool before destroying it.
 */
using UnityEngine;

/// <summary>
/// UI 戰鬥記錄
/// </summary>
public class UICombatRecordWindow : UIWindowController
{
    public const string path = "UILocal/UICombatRecord";

    private UICombatRecord content;
    private UIPanel panel;

    protected override void onShow()
    {
        if (content == null)
        {
            GameObject obj = uiManager.InstantiateContent(
                Resources.Load<GameObject>(path), GetType().FullName);

            if (obj != null)
            {
                content = obj.GetComponent<UICombatRecord>();
            }

            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                content.Init();
            }
        }
    }

    protected override void onHide()
    {
        if (content != null)
        {
            // Rows go back to the pool before the object that holds them is destroyed.
            content.OnHide();
            Destroy();
        }
    }

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get(content.gameObject);
    }

    protected override UIPanel Panel
    {
        get
        { return panel; }
    }

    public override void Destroy()
    {
        if (content != null)
        {
            GameObject.Destroy(content.gameObject);
        }
    }
}
