/*
 * Window for the language picker: ShowUILanguage stores a callback on the window instance and
 * shows it, and onShow builds the content with that callback.
 */
using System;
using UnityEngine;

public class UILanguageWindow : UIWindowController
{
    public const string path = "UILocal/UILanguage";
    private UILanguage content;
    private UIPanel panel;
    
    
    private Action ShowWindowAction;
    
    /// <summary>
    /// The callback must be stored before ShowWindow, because onShow reads it when building the
    /// content.
    /// </summary>
    public static void ShowUILanguage(Action showWindowAction)
    {
        var window = UIManager.Window<UILanguageWindow>();
        window.ShowWindowAction = showWindowAction;
        Singleton<UIManager>.Instance.ShowWindow<UILanguageWindow>(UILayerType.Medium);
    }

    /// <summary>
    /// Content that already exists keeps its first callback; a new callback takes effect only after
    /// a hide has destroyed the content.
    /// </summary>
    protected override void onShow()
    {
        if (content == null)
        {
            GameObject uiObj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (uiObj != null)
            {
                content = uiObj.GetComponent<UILanguage>();
            }
            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                content.Init(ShowWindowAction);
            }
        }
    }

    /// <summary>
    /// Destroys the content, so the next show builds it again with the latest callback.
    /// </summary>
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
