/*
 * Window controller for the bag list. It loads the UIBagList prefab once, passes show, hide and
 * depth changes on to it, and destroys it on request.
 */
using UnityEngine;

public class UIBagListWindow : UIWindowController
{
    public const string path = "UILocal/UIBagList";

    private UIBagList content;
    private UIPanel panel;

    protected override void onInitialize()
    {
        // Content is built and initialised only on the first call. If the load or the component
        // lookup fails, content stays null and the null checks below skip their work.
        if (content == null)
        {
            GameObject obj = uiManager.InstantiateContent(
                Resources.Load<GameObject>(path), GetType().FullName);

            if (obj != null)
            {
                content = obj.GetComponent<UIBagList>();
            }

            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                content.Init();
            }
        }
    }

    protected override void onShow()
    {
        if (content != null)
        {
            content.gameObject.SetActive(true);
            content.OnShow();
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
            // UIBagList.SetDepth adds one to this value itself.
            content.SetDepth(value);
        }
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
