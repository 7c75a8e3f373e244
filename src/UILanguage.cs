/*
 * Language picker: labels one button per configured language. A press switches the language
 * setting, saves, runs the caller's callback and removes the language window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILanguage : MonoBehaviour
{
    [SerializeField] private UILabel[] m_LanguageName;
    [SerializeField] private UIButton[] m_Buttons;

    public void Init(Action showWindowAction)
    {
        LanguageDataObject data = DataManager.GetLanguageData();

        List<string> languageList = data.LanguageType;
        int amount = languageList.Count;
        int maxButtonLength = m_LanguageName.Length;

        var setting = DataManager.GetSaveData().GetSetting;
        for (int idx = 0; idx < amount; idx++)
        {
            // Languages beyond the number of labels are left without a button.
            if (idx >= maxButtonLength)
                return;
            // Declared inside the loop, so each handler keeps its own language; the name is looked
            // up in that same language.
            string languageType = languageList[idx];
            string str = data.GetLanguageValue(languageType, languageType);
            m_LanguageName[idx].text = str;
            m_Buttons[idx].onClick.Add(new EventDelegate(() =>
            {
                setting.ChangeLanguage(languageType, false);
                DataManager.Save();
                showWindowAction();
                Singleton<UIManager>.Instance.RemoveWindow(typeof(UILanguageWindow).FullName);
            }));
        }
    }
}
