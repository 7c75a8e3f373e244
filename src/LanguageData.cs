using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 語系資料
/// </summary>
[Serializable]
public class LanguageData
{
    /// <summary>
    /// 字詞鍵
    /// </summary>
    [SerializeField]
    private string m_Key = string.Empty;

    /// <summary>
    /// 翻譯清單
    /// </summary>
    [SerializeField]
    private List<string> m_Value = new List<string>();

    /// <summary>
    /// 字詞鍵
    /// </summary>
    public string Key
    {
        get { return m_Key; }
        set { m_Key = value; }
    }

    /// <summary>
    /// 翻譯清單
    /// </summary>
    public List<string> Value
    {
        get { return m_Value; }
    }

    #region Editor
    /// <summary>
    /// 加入翻譯
    /// </summary>
    public void Add(int count)
    {
        for (int i = 0; i < count; i++)
        {
            m_Value.Add(string.Empty);
        }
    }

    /// <summary>
    /// 移除翻譯尾端
    /// </summary>
    public void Remove()
    {
        int count = m_Value.Count;
        if (count > 0)
        {
            m_Value.RemoveAt(count - 1);
        }
    }

    /// <summary>
    /// 移除翻譯
    /// </summary>
    public void Remove(int index)
    {
        int count = m_Value.Count;
        // Out-of-range indexes at or above the count are ignored; negative ones throw.
        if (index >= count)
        {
            return;
        }
        m_Value.RemoveAt(index);
    }
    #endregion
}
