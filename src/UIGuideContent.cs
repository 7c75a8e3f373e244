/*
 * Guide popup: sets the body through the base class and the title on its own label, and hides its
 * own window through UIManager.
 */
using UnityEngine;

public class UIGuideContent : YesPopupModalBase
{
    [SerializeField] private UILabel m_Title;

    public void SetText(string title, string text)
    {
        SetText(text);
        m_Title.text = title;
    }

    protected override void HideTargetWindow()
    {
        Singleton<UIManager>.Instance.HideWindow<UIGuideContentWindow>();
    }
}
