/*
 * Window for the guide popup. The content is built once in onInitialize and only toggled active on
 * show and hide, so it survives between popups.
 */
using UnityEngine;

public class UIGuideContentWindow : UIWindowController
{
    public const string path = "UILocal/UIGuideContent";
    private UIGuideContent content;
    private UIPanel panel;

    /// <summary>
    /// The text is set before ShowWindow; SetText drops it while content is still null, so the
    /// content must already exist for the text to appear.
    /// </summary>
    public static void ShowPopup(string title, string text)
    {
        var window = UIManager.Window<UIGuideContentWindow>();
        window.SetText(title, text);
        Singleton<UIManager>.Instance.ShowWindow<UIGuideContentWindow>(UILayerType.Popup);
    }

    public void SetText(string title, string text)
    {
        if (content != null)
        {
            content.SetText(title, text);
        }
    }

    /// <summary>
    /// Builds the content only once, unlike the guide list window, which destroys its content on
    /// hide.
    /// </summary>
    protected override void onInitialize()
    {
        if (content == null)
        {
            GameObject contentObj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (contentObj != null)
            {
                content = contentObj.GetComponent<UIGuideContent>();
            }
            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                content.Init();
            }
        }
    }

    /// <summary>
    /// Show and hide only toggle the object, so the label text and the wiring from Init are kept.
    /// </summary>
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

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get(content.gameObject);
    }
}
