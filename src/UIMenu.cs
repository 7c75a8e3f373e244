/*
 * Menu bar: four tab buttons switch between the campsite, team, bag and setting windows and mark
 * the current tab. Labels show money, level and experience from the save, and the menu music
 * starts if it is not already playing. Init wires everything and returns PlayMusic for the window
 * to expose.
 */
using System;
using UnityEngine;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// Tab order matches m_UIButton; Count is the number of buttons Init wires.
    /// </summary>
    public enum MenuType
    {
        Campsite,
        Team,
        Item,
        Setting,
        Count
    }

    /// <summary>
    /// Built by UpdateData and shown in a popup by ShowExp.
    /// </summary>
    private string m_CurrentExp = string.Empty;

    /// <summary>
    /// Indexed by the properties below: 0 name, 1 money, 2 time, 3 level, 4 experience.
    /// </summary>
    [SerializeField] private UILabel[] m_UILabel;
    [SerializeField] private UIButton[] m_UIButton;
    [SerializeField] private UISlider m_Exp;
    [SerializeField] private PlayMusic m_PlayMusic;
    private string Name
    {
        get
        {
            return m_UILabel[0].text;
        }
        set
        {
            m_UILabel[0].text = value;
        }
    }

    private string Money
    {
        get
        {
            return m_UILabel[1].text;
        }
        set
        {
            m_UILabel[1].text = value;
        }
    }
    
    private string Time
    {
        get
        {
            return m_UILabel[2].text;
        }
        set
        {
            m_UILabel[2].text = value;
        }
    }
    
    private string Level
    {
        get
        {
            return m_UILabel[3].text;
        }
        set
        {
            m_UILabel[3].text = value;
        }
    }
    
    private string Exp
    {
        get
        {
            return m_UILabel[4].text;
        }
        set
        {
            m_UILabel[4].text = value;
        }
    }

    private const int MoneyMaxValue = 999999;

    public Action Init()
    {
        for(int idx = 0; idx < (int)MenuType.Count; idx++)
        {
            var type = (MenuType)idx;
            // type is declared on each pass, so each handler switches to its own tab.
            m_UIButton[idx].onClick.Add(new EventDelegate(()=> 
            {
                ButtonAction(type);
            }));
            // Unselected tabs are put in the Hover state by ShowButton, which uses this hover
            // color.
            m_UIButton[idx].hover = Color.gray;
        }

        ShowButton(MenuType.Campsite);
        UpdateData();
        PlayMusic();
        return PlayMusic;
    }

    public void UpdateData(SaveData data = null)
    {
        // Example: money 1234567 displays as 999999; exp 30 of maxExp 120 sets the slider to 0.25,
        // since the float cast avoids integer division.
        var save = data == null ? DataManager.GetSaveData() : data;
        int money = save.Money;
        Money = (money > MoneyMaxValue ? MoneyMaxValue : money).ToString();
        Level = $"LV{save.PlayerLevel}";
        int exp = save.Exp;
        int maxExp = save.MaxExp;

        m_CurrentExp = $"Exp:{exp}/{maxExp}";
        m_Exp.value = (float)exp / maxExp;
    }

    private void ButtonAction(MenuType type)
    {
        var uiManager = Singleton<UIManager>.Instance;
        switch (type)
        {
            case MenuType.Campsite:
                uiManager.ShowWindow<UICampsiteWindow>(UILayerType.None);
                break;
            case MenuType.Team:
                uiManager.ShowWindow<UITeamWindow>(UILayerType.None);
                break;
            case MenuType.Item:
                uiManager.ShowWindow<UIBagListWindow>(UILayerType.None);
                break;
            case MenuType.Setting:
                uiManager.ShowWindow<UISettingWindow>(UILayerType.None);
                break;
        }

        ShowButton(type);
    }

    /// <summary>
    /// The chosen tab gets the Normal state and every other tab the Hover state.
    /// </summary>
    public void ShowButton(MenuType type)
    {
        for (int index = 0; index < (int) MenuType.Count; index++)
        {
            var button = m_UIButton[index];
            if ((int) type == index)
            {
                button.state = UIButtonColor.State.Normal;
            }
            else
            {
                button.state = UIButtonColor.State.Hover;
            }
        }
    }

    /// <summary>
    /// Checks the audio manager first, so a tune that is already playing is not restarted.
    /// </summary>
    public void PlayMusic()
    {
        string audioName = m_PlayMusic.audioName;
        var isPlaying = Singleton<AudioManager>.Instance.IsPlaying(audioName);
        if (!isPlaying)
        {
            m_PlayMusic.Play();
        }
    }

    public void ShowExp()
    {
        YesModalViewWindow.ShowPopup(m_CurrentExp);
    }
}
