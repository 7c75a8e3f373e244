/*
 * Holds the localization table: a list of language names and a list of key entries whose values
 * are indexed by language position. The editing methods keep that alignment by updating every
 * entry when a language is added or removed. At runtime LoadLanguage builds one key-to-text
 * dictionary per language, cached in m_LanguageDic in the same order. DefaultLanguage then hands
 * the chosen language's dictionary to Localization.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageDataObject : ScriptableObject
{
    [SerializeField]
    List<string> m_LanguageType = new List<string>();
    [SerializeField]
    List<LanguageData> m_LanguageData = new List<LanguageData>();

    /// <summary>
    /// Not serialized, so it starts empty on each load; once LoadLanguage has run, index i is the
    /// dictionary for m_LanguageType[i].
    /// </summary>
    private List<Dictionary<string, string>> m_LanguageDic = new List<Dictionary<string, string>>();

    public static readonly string FolderName = "Language";
    public static readonly string Path = FolderName + "/LanguageData";
    static LanguageDataObject instance = null;
    public static LanguageDataObject Instance
    {
        get
        {
            // Loads lazily from Resources at Language/LanguageData; if the asset is missing,
            // Resources.Load gives null and the load is tried again on the next access.
            if (instance == null)
            {
                instance = Resources.Load<LanguageDataObject>(Path);
            }
            return instance;
        }
    }

    public List<string> LanguageType
    {
        get { return m_LanguageType; }
    }

    public List<LanguageData> LanguageData
    {
        get { return m_LanguageData; }
    }

    public void AddLanguage(string language)
    {
        m_LanguageType.Add(language);
        // Each existing key entry gets Add(1) so its per-language values stay aligned with the
        // longer language list.
        for (int i = 0, imax = m_LanguageData.Count; i < imax; i++)
        {
            m_LanguageData[i].Add(1);
        }
    }

    public void RemoveLanguage(string language)
    {
        if (!m_LanguageType.Contains(language))
        {
            return;
        }
        // The position is read before removal because each entry must drop that same index to keep
        // later languages aligned.
        int index = m_LanguageType.IndexOf(language);
        m_LanguageType.Remove(language);
        for (int i = 0, imax = m_LanguageData.Count; i < imax; i++)
        {
            m_LanguageData[i].Remove(index);
        }
        // With no languages left, every key is dropped.
        if (m_LanguageType.Count == 0)
        {
            m_LanguageData.Clear();
        }
    }

    public void AddKey()
    {
        LanguageData newData = new LanguageData();
        newData.Add(m_LanguageType.Count);
        m_LanguageData.Add(newData);
    }

    public void RemoveKey(int index)
    {
        if (index >= m_LanguageData.Count)
        {
            return;
        }
        m_LanguageData.RemoveAt(index);
    }

    public void InsertKey(int from, int to)
    {
        int count = m_LanguageData.Count;
        // Both bounds are checked before removal. For count 3, moving 0 to 2 leaves 2 entries, and
        // inserting at 2 appends the entry to the end.
        if (from >= count || to >= count)
        {
            return;
        }

        LanguageData _data = m_LanguageData[from];
        m_LanguageData.Remove(_data);
        m_LanguageData.Insert(to, _data);
    }

    public void InsertKey(int to)
    {
        int count = m_LanguageData.Count;
        // Rejects to == count, so this only inserts before an existing entry; AddKey appends.
        if (to >= count)
        {
            return;
        }

        LanguageData _data = new LanguageData();
        _data.Add(m_LanguageType.Count);
        m_LanguageData.Insert(to, _data);
    }

    public Dictionary<string, string> GetLanguageDic(string language)
    {
        if (m_LanguageType.Contains(language))
        {
            int index = m_LanguageType.IndexOf(language);
            // Relies on LoadLanguage having filled m_LanguageDic in the same order as
            // m_LanguageType.
            return m_LanguageDic[index];
        }
        return null;
    }

    public string GetLanguageValue(string language, string key)
    {
        Dictionary<string, string> _dic = GetLanguageDic(language);
        string _value = string.Empty;
        // An unknown language returns the empty string without a warning. A missing key logs a
        // warning, and because TryGetValue sets its out value to null on failure, it returns null.
        if (_dic != null && !_dic.TryGetValue(key, out _value))
        {
            Debug.LogWarning(string.Format("Key not found :language[{0}] key[{1}]", language, key));
        }
        return _value;
    }

    public void Reload()
    {
        m_LanguageDic.Clear();
        DefaultLanguage();
    }

    public void LoadLanguage()
    {
        if (m_LanguageDic.Count == 0)
        {
            for (int i = 0, imax = m_LanguageType.Count; i < imax; i++)
            {
                Dictionary<string, string> _dic = new Dictionary<string, string>();
                for (int j = 0, jmax = m_LanguageData.Count; j < jmax; j++)
                {
                    string _key = m_LanguageData[j].Key;
                    try
                    {
                        // Value[i] is this key's text in language i. On a repeated key, the first
                        // value stays and the caught exception is logged.
                        _dic.Add(_key, m_LanguageData[j].Value[i]);
                    }
                    catch
                    {
                        Debug.LogError(_key + " : An element with the same key already exists in the dictionary.");
                    }
                }
                m_LanguageDic.Add(_dic); ;
            }
        }
    }

    public void DefaultLanguage(bool useDefault = false)
    {
        if (m_LanguageDic.Count == 0)
        {
            LoadLanguage();
        }

        SettingData _data = DataManager.GetSaveData().GetSetting;
        string language = string.Empty;

        // An empty saved setting or useDefault falls back to the first language, so at least one
        // language must exist.
        if (useDefault || string.IsNullOrEmpty(_data.Language))
        {
            language = LanguageType[0];
        }
        else
        {
            language = _data.Language;
        }

        Dictionary<string, string> _dic = GetLanguageDic(language);
        Localization.Set(language, _dic);
    }
}
