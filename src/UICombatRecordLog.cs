/*
 * Combat record row. It stores the record callback and picks a win or lose icon from the record's
 * fighting result. On click it hands the callback to the fighting window and then shows that
 * window.
 */
using System;
using UnityEngine;

/// <summary>
/// UI 戰鬥記錄
/// </summary>
public class UICombatRecordLog : UILogBase
{
    [SerializeField]
    private UISprite m_Icon;

    public UIFightingWindow.LogRecordsAction m_LogRecordsAction;

    public void SetData(DateTime time, string eventName, string content, UIFightingWindow.LogRecordsAction logAction)
    {
        SetData(time, eventName, content);
        m_LogRecordsAction = logAction;

        // The callback is invoked immediately here to read the result.
        bool win = logAction().FightingProcess.IsWin();
        m_Icon.spriteName = win ? "Icon_Win" : "Icon_Lose";
    }

    protected override void ButtonAction()
    {
        UIFightingWindow window = UIManager.Window<UIFightingWindow>();
        window.m_LogRecordsAction = m_LogRecordsAction;
        Singleton<UIManager>.Instance.ShowWindow<UIFightingWindow>(UILayerType.None);
    }
}
