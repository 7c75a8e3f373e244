/*
 * Title screen: shows the home page with an enter animation followed by a loop clip, and moves
 * into the game menus when its button is pressed. On a first launch the language picker runs
 * before StartMenu.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIHomePageWindow : UIWindowController
{
    public const string path = "UILocal/UIHomePage";
    private UIHomePage content;
    private UIPanel panel;

    protected override void onShow()
    {
        if (content == null)
        {
            var obj = uiManager.InstantiateContent(Resources.Load<GameObject>(path), GetType().FullName);
            if (obj != null)
            {
                content = obj.GetComponent<UIHomePage>();
            }

            if (content != null)
            {
                panel = content.GetComponent<UIPanel>();

                var animation = UIAnimation.Get(content.gameObject);

                // The loop clip starts only when the enter animation reports completion.
                animation.PlayEnterAnimation(() =>
                {
                    animation.PlayAnimationClip("UIHomePage_loop", null);
                });

                content.GetButton.onClick.Add(new EventDelegate(() =>
                {
                    var savedata = DataManager.GetSaveData();
                    var settingData = savedata.GetSetting;
                    Action<bool> showWindowAction = (useFirstEntry) =>
                    {
                        StartCoroutine(StartMenu(useFirstEntry));
                    };
                    // FirstEntry from the save decides the route; the language window's callback
                    // then runs StartMenu with true.
                    if (settingData.FirstEntry)
                    {
                        UILanguageWindow.ShowUILanguage(()=> 
                        {
                            showWindowAction(true);
                        });
                    }
                    else
                    {
                        showWindowAction(false);
                    }
                }));
            }
        }
    }


    
    /// <summary>
    /// Blocks input, plays the turn sound, waits until a 0.8 second timer sets finish, then opens
    /// the next screens, removes this window and unblocks input.
    /// </summary>
    private IEnumerator StartMenu(bool useFirstEntry)
    {
        UIBlockWindow.Switch(true);

        bool finish = false;
        Singleton<TimerManager>.Instance.AddTimeEvent(0.8f, ()=>
        {
            finish = true;
        });
            
        var sfx = SFXManager.Instance.Get("Sfx/", "sfx_turn_02", 1);
        var sfxTra = sfx.transform;
        // Parenting to the UI root with zero position and unit scale places the effect at the
        // root's origin; the effect is destroyed when it stops.
        sfxTra.parent = uiManager.Parent;
        sfxTra.localPosition = Vector3.zero;
        sfxTra.localScale = Vector3.one;
        sfx.m_DestoryWhenStop = true;
            
        sfx.Play();

        yield return new WaitUntil(()=>
        {
            return finish;
        });
        // A first entry opens the employment window with the Team tab highlighted instead of the
        // campsite; in both cases the menu bar follows at the Medium layer.
        if (!useFirstEntry)
        {
            uiManager.ShowWindow<UICampsiteWindow>(UILayerType.None);
        }
        else
        {
            var menu = UIManager.Window<UIMenuWindow>();
            menu.content.ShowButton(UIMenu.MenuType.Team);
            uiManager.ShowWindow<UIEmploymentWindow>(UILayerType.None);
        }
        uiManager.ShowWindow<UIMenuWindow>(UILayerType.Medium);
        uiManager.RemoveWindow(GetType().FullName);
            
        UIBlockWindow.Switch(false);
    }

    /// <summary>
    /// Hiding destroys the content, so a later show rebuilds it and adds the button handler again.
    /// </summary>
    protected override void onHide()
    {
        Destroy();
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
