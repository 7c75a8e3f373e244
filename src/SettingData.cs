/*
 * Serialized player settings: music and sound volume, the return prompt flag, the chosen language
 * and a first-entry flag. Static helpers schedule the local notification for an expedition's
 * return. ChangeLanguage loads the language dictionary into Localization before recording the
 * choice.
 */
using System;
using UnityEngine;

/// <summary> 設置數據 </summary>
[Serializable]
public class SettingData
{
    [SerializeField]
    private float m_Bgm = 1f;
    [SerializeField]
    private float m_Sound = 1f;
    [SerializeField]
    private bool m_ReturnPrompt = true;
    [SerializeField]
    private string m_Language = string.Empty;
    [SerializeField]
    private bool m_FirstEntry = true;
    public float Bgm
    {
        get
        {
            return m_Bgm;
        }
        set
        {
            // Only negatives are clamped, to 0; there is no upper bound.
            m_Bgm = value;
            if (m_Bgm < 0f)
            {
                m_Bgm = 0f;
            }
        }
    }
    public float Sound
    {
        get
        {
            return m_Sound;
        }
        set
        {
            // Same lower clamp as Bgm.
            m_Sound = value;
            if (m_Sound < 0f)
            {
                m_Sound = 0f;
            }
        }
    }
    public bool ReturnPrompt
    {
        get
        {
            return m_ReturnPrompt;
        }
        set
        {
            m_ReturnPrompt = value;
        }
    }
    public bool FirstEntry
    {
        get
        {
            return m_FirstEntry;
        }
        private set
        {
            m_FirstEntry = value;
        }
    }
    public string Language
    {
        get
        {
            // An unset language defaults to the first entry of the language table and is stored,
            // so later reads return the same value.
            if (string.IsNullOrEmpty(m_Language))
            {
                m_Language = DataManager.GetLanguageData().LanguageType[0];
            }
            return m_Language;
        }
        private set
        {
            m_Language = value;
        }
    }
    /// <summary> 發送通知 </summary>
    public static void SendNotification(DateTime time, string title, string log)
    {
        // The delay is measured from now, so a time already past gives a negative span.
        TimeSpan timeSpan = time - DateTime.Now;
        // The localized ComeBack text is appended to the body.
        log += Localization.Get("ComeBack", true);
        LocalNotification.SendNotification(timeSpan, title, log, Color.black, true, true, true, string.Empty, null, "default", new LocalNotification.Action[0]);
    }
    /// <summary> 發送通知 </summary>
    public static void SendNotification(SetOffLog setOffLog)
    {
        LogRecords logRecords = setOffLog.GetLogRecords;
        DateTime lastTime = logRecords.LastTime;
        string title;
        // The title reflects win or loss. The body lists the names of party members found in the
        // ID registry, separated by spaces, and the notification fires at the record's last time
        // stamp.
        if (logRecords.FightingProcess.IsWin())
        {
            title = Localization.Get("ExploringSuccess", true);
        }
        else
        {
            title = Localization.Get("ExploringFail", true);
        }
        string text = string.Empty;
        string[] mercenaryID = setOffLog.MercenaryID;
        for (int i = 0, requestCount = mercenaryID.Length; i < requestCount; i++)
        {
            ID id = DataManager.FindIDObject(mercenaryID[i]);
            if (id != null)
            {
                text = text + id.GetName + ((i < requestCount - 1) ? " " : string.Empty);
            }
        }
        SendNotification(lastTime, title, text);
    }
    /// <summary> 切換語言 </summary>
    public bool ChangeLanguage(string changeLanguage)
    {
        var languageDic = DataManager.GetLanguageData().GetLanguageDic(changeLanguage);
        // An unknown language returns false and leaves the current setting untouched.
        if (languageDic != null)
        {
            Localization.Set(changeLanguage, languageDic);
            this.Language = changeLanguage;
            return true;
        }
        return false;
    }
    /// <summary> 切換語言 </summary>
    public bool ChangeLanguage(string changeLanguage, bool setFirstEntry)
    {
        bool result = ChangeLanguage(changeLanguage);
        // FirstEntry changes only when the switch succeeded.
        if (result)
        {
            FirstEntry = setFirstEntry;
        }
        return result;
    }
}
