/*
 * Window controller for the campsite. It creates the content in onShow when none exists,
 * initialises it there, and destroys it in onHide.
 */
using UnityEngine;

/// <summary>
/// 扎營地
/// </summary>
public class UICampsiteWindow : UIWindowController
{
    public const string path = "UILocal/UICampsite";

    private UICampsite content;
    private UIPanel panel;

    protected override void onShow()
    {
        // Loading happens here on show rather than in onInitialize.
        if (content == null)
        {
            GameObject obj = uiManager.InstantiateContent(
                Resources.Load<GameObject>(path), GetType().FullName);

            if (obj != null)
            {
                content = obj.GetComponent<UICampsite>();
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
            Destroy();
        }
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

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get(content.gameObject);
    }
}
