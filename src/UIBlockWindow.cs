/*
 * Full-screen black window. Switch shows it on the Block layer or hides it through the UIManager
 * singleton, and showing or hiding only toggles whether the loaded prefab is active.
 */
using UnityEngine;

/// <summary>
/// 滿版的黑色window
/// </summary>
public class UIBlockWindow : UIWindowController
{
    public const string path = "UILocal/UIBlock";

    private GameObject content;
    private UIPanel panel;

    public static void Switch(bool use)
    {
        UIManager ui = Singleton<UIManager>.Instance;
        if (use)
        {
            ui.ShowWindow<UIBlockWindow>(UILayerType.Block);
        }
        else
        {
            ui.HideWindow<UIBlockWindow>();
        }
    }

    protected override void onInitialize()
    {
        if (content == null)
        {
            // The prefab instance itself is the content. Apart from its UIPanel, no component is
            // looked up.
            content = uiManager.InstantiateContent(
                Resources.Load<GameObject>(path), GetType().FullName);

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
            content.SetActive(true);
        }
    }

    protected override void onHide()
    {
        if (content != null)
        {
            content.SetActive(false);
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
            GameObject.Destroy(content);
        }
    }
}
