/*
 * Window that loads the fight playback prefab once and exposes its controls. SetData stores the
 * fight process and hands back delegates bound to the loaded UIFightingPlay, and onShow places the
 * party. onHide releases the playback and restores screen sleep and the time scale.
 */
using UnityEngine;
using System;

public class UIFightingPlayWindow : UIWindowController
{
    public const string path = "UILocal/UIFightingPlay";
    private UIFightingPlay content;
    private UIPanel panel;

    private FightingProcess m_FightingProcess;
    public void SetData(FightingProcess fightingProcess,
                        out Action<int> playUnitAction,
                        out Action<int> playEventAction,
                        out Action play,
                        out Action pause,
                        out Action rePlay,
                        out UIFighting.isFinish isFinish)
    {
        m_FightingProcess = fightingProcess;

        // These two delegates read m_FightingProcess when called, not when created, so after
        // onHide clears it they pass null. Play, Pause, RePlay and IsFinish bind to content
        // directly, so onInitialize must have loaded it first.
        playUnitAction = delegate(int index)
        {
            content.PlayUnitAction(m_FightingProcess, index);
        };

        playEventAction = delegate(int index)
        {
            content.PlayEventAction(m_FightingProcess, index);
        };
        play = content.Play;
        pause = content.Pause;
        rePlay = content.RePlay;
        isFinish = content.IsFinish;
    }

    protected override void onInitialize()
    {
        if (content == null)
        {
            var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (obj != null)
            {
                this.content = obj.GetComponent<UIFightingPlay>();
            }
            if(content != null)
            {
                panel = content.GetComponent<UIPanel>();
            }
        }
    }

    protected override void onShow()
    {
        if (content != null)
        {
            content.gameObject.SetActive(true);
            // SetData must run before the window is shown, since ShowMercenary uses the stored
            // process.
            content.ShowMercenary(m_FightingProcess);
            //打开战斗界面时，屏幕常亮（-2代表屏幕休眠）
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

    protected override void onHide()
    {
        if (content != null)
        {
            content.OnHide();
            content.gameObject.SetActive(false);
            m_FightingProcess = null;
            //退出战斗界面，回复屏幕休眠
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // A pause can leave timeScale at 0, so it is reset when the playback closes.
            if (Time.timeScale != 1.0f)
            {
                Time.timeScale = 1.0f;
            }
        }
    }

    override protected UIPanel Panel
    {
        get
        {
            return panel;
        }
    }

    override public void Destroy()
    {
        if (content != null)
        {
            UnityEngine.Object.Destroy(content.gameObject);
        }
    }
}
