/*
 * Window for the guide list: onShow builds the content and wires its buttons, and onHide destroys
 * it again.
 */
using UnityEngine;

public class UIGuideWindow : UIWindowController
{
    public const string path = "UILocal/UIGuide";
    private UIGuide content;
    private UIPanel panel;

    /// <summary>
    /// Destroyed content compares equal to null in Unity, so every show after a hide loads the
    /// prefab and runs Init anew.
    /// </summary>
    protected override void onShow()
    {
        if (content == null)
        {
            var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (obj != null)
            {
                content = obj.GetComponent<UIGuide>();
            }

            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                content.Init();
            }
        }
    }

    /// <summary>
    /// Same effect as Destroy; the content does not survive hiding.
    /// </summary>
    protected override void onHide()
    {
        if (content != null)
        {
            Destroy(content.gameObject);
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

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get(content.gameObject);
    }
}
