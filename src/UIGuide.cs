/*
 * Guide menu: each button opens a popup with the localized title and text of its guide entry.
 */
using System;
using UnityEngine;

public class UIGuide : MonoBehaviour
{
    [SerializeField] private UIButton[] m_Buttons;

    public void Init()
    {
        for (int idx = 0, count = m_Buttons.Length; idx < count; idx++)
        {
            // Copied on each pass because the loop variable is shared, so each lambda keeps its
            // own index.
            int number = idx;
            m_Buttons[idx].onClick.Add(new EventDelegate(() =>
            {
                ButtonAction(number);
            }));
        }
    }

    /// <summary>
    /// Example: button 0 becomes 1, giving the keys guide01 and guide01_txt; "$$" in the text
    /// becomes a line break.
    /// </summary>
    private void ButtonAction(int number)
    {
        number++;
        string head = "guide";
        string tail = number.ToString("00");
        string titleKey = head + tail;
        string contextKey = string.Format("{0}{1}_txt", head, tail);
        var title = Localization.Get(titleKey);
        var context = Localization.Get(contextKey);
        context = context.Replace("$$", "\n");
        UIGuideContentWindow.ShowPopup(title, context);
    }

    public void HideWindow()
    {
        Singleton<UIManager>.Instance.ShowWindow<UISettingWindow>(UILayerType.None);
    }
}
