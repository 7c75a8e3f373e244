/*
 * Fight log window. On its first show it loads the UIFighting prefab and takes the fight process
 * from whichever log source is set. It then wires the playback window's controls into the content,
 * starts the stage music and shows the playback window. On hide it closes both child windows,
 * drops the sources, destroys the content and returns to menu music.
 */
using UnityEngine;
using System;

public class UIFightingWindow : UIWindowController
{
    public const string path = "UILocal/UIFighting";
    private UIFighting content;
    private UIPanel panel;

    public delegate SetOffLog SetOffLogAction();
    public SetOffLogAction m_SetOffLogAction;

    public delegate LogRecords LogRecordsAction();
    public LogRecordsAction m_LogRecordsAction;

    protected override void onShow()
    {
        if (content == null)
        {
            var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (obj != null)
            {
                this.content = obj.GetComponent<UIFighting>();
            }
            
            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();
                FightingProcess fightingProcess = null;
                var fightingPlayWindow = UIManager.Window<UIFightingPlayWindow>();
                // The lambda captures fightingProcess as a variable, so it passes the value
                // assigned just before action() runs, not the initial null.
                Action action = () =>
                {
                    fightingPlayWindow.SetData(fightingProcess,
                                               out content.PlayUnitAction,
                                               out content.PlayEventAction,
                                               out content.Play,
                                               out content.Pause,
                                               out content.RePlay,
                                               out content.IsFinish);
                };

                // A set-off log takes priority over a log record. One of the two must be set,
                // because the stage music lookup reads the process.
                if (m_SetOffLogAction != null)
                {
                    fightingProcess = m_SetOffLogAction().GetLogRecords.FightingProcess;
                    action();
                    content.Init(m_SetOffLogAction());
                }
                else if (m_LogRecordsAction != null)
                {
                    fightingProcess = m_LogRecordsAction().FightingProcess;
                    action();
                    content.Init(m_LogRecordsAction());
                }

                var music = DataManager.GetStageData().StageBgmName(fightingProcess.StageName);
                if (!string.IsNullOrEmpty(music))
                    Singleton<AudioManager>.Instance.PlayMusic(music, true, 0.5f, 0f);

                // Shown after SetData has run, so the playback window's onShow finds the process.
                uiManager.ShowWindow<UIFightingPlayWindow>(UILayerType.Guide);
            }
        }
    }

    protected override void onHide()
    {
        if (content != null)
        {
            content.OnHide();
            // Both sources are cleared, so the next show must set one again.
            m_SetOffLogAction = null;
            m_LogRecordsAction = null;

            uiManager.HideWindow<UIFightingPlayWindow>();
            uiManager.HideWindow<UIFightingContentWindow>();
            Destroy();

            UIMenuWindow.PlayMusic();
        }
    }

    override protected UIPanel Panel
    {
        get
        {
            return panel;
        }
    }

    override protected void onSetDepth(int value)
    {
        if (content != null)
        {
            // Content sits one above the window's depth.
            content.SetDepth(value + 1);
        }
    }

    override public void Destroy()
    {
        if (content != null)
        {
            UnityEngine.Object.Destroy(content.gameObject);
        }
    }

    public override UIAnimation uiAnimation()
    {
        return UIAnimation.Get(content.gameObject);
    }
}
