/*
 * Log entry for one fight encounter. SetData adds the detail text and picks an icon sprite named
 * after the encounter type. A click opens the content window on the top layer with the stored
 * detail.
 */
using System;
using UnityEngine;

public class UIFightingLog : UILogBase
{
    [SerializeField] private UISprite m_Icon;

    private string m_LogContent = string.Empty;

    public void SetData(DateTime time, string eventName, string content, string logContent, EncounterType type)
    {
        SetData(time, eventName, content);
        m_LogContent = logContent;
        m_Icon.spriteName = string.Format("Icon_{0}", type.ToString());
    }

    protected override void ButtonAction()
    {
        UIFightingContentWindow window = Singleton<UIManager>.Instance.ShowWindow<UIFightingContentWindow>(UILayerType.Top);
        window.SetData(Event, Time, m_LogContent);
    }
}
