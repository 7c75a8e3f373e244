/*
 * Serializable base for named, levelled restriction data. It keeps a raw name alongside a
 * localized one and holds the level at 1 or above. It also hands out ValueData slots indexed by
 * ValueType, creating an empty one the first time a slot is asked for.
 */
using UnityEngine;
using System;
using utls;

/// <summary>
/// 限制类用于脚本数据封装，传入函数列表中，便于管理
/// </summary>
[Serializable]
public class Restrictions : GenerateID
{
    [SerializeField]
    protected ValueData[] m_ValueData = new ValueData[(int)ValueType.Count];

    [SerializeField]
    protected int m_Level = 1;

    [SerializeField]
    protected string m_Name = string.Empty;

    public virtual string Name { get { return Localization.Get(m_Name, true); } }
    public string OriName { get { return m_Name; } }
    public void SetName(string name)
    {
        m_Name = name;
    }

    /// <summary>
    /// Any value below 1 is stored as 1, so setting 0 or -3 gives 1.
    /// </summary>
    public int Level { get { return m_Level; } set { m_Level = value; if (m_Level < 1) m_Level = 1; } }

    /// <summary>
    /// 通过此方法，限制的值将不会为null，不用每次都对subValue做客户端判空了
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public ValueData GetValue(ValueType type)
    {
        // The enum value is used directly as an array index; the default array has two slots, so
        // only values 0 and 1 fit it.
        if (m_ValueData[(int)type] == null)
        {
            m_ValueData[(int)type] = new ValueData();
        }
        return m_ValueData[(int)type];
    }

    public override string GetName { get { return Name; } }
}
