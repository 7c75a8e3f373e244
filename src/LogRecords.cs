/*
 * Pairs a FightingProcess with a sequence number and exposes read-only views of it: the localized
 * stage and floor title, the time stamps, the compiled log, mercenary states and encounter types.
 * SaveData numbers these records to order and trim its history, and SetOffLog embeds one for a
 * pending return. As a struct it is copied on assignment, so SetData and Reset change only the
 * copy they are called on.
 */
using System;
using UnityEngine;

/// <summary> 冒险记录 </summary>
[Serializable]
public struct LogRecords
{
    /// <summary> 冒险编号 </summary>
    [SerializeField]
    private int m_Number;
    /// <summary> 战斗记录 </summary>
    [SerializeField]
    private FightingProcess m_FightingProcess;
    /// <summary> 设置参数 </summary>
    public void SetData(int number, FightingProcess fightingProcess)
    {
        m_Number = number;
        m_FightingProcess = fightingProcess;
    }
    public LogRecords(int number, FightingProcess fightingProcess)
    {
        m_Number = number;
        m_FightingProcess = fightingProcess;
    }
    /// <summary> 冒险编号 </summary>
    public int Number
    {
        get
        {
            return m_Number;
        }
    }
    /// <summary> 冒险地区完全名称 </summary>
    public string StageFullName
    {
        get
        {
            // Joins the localized stage name, the floor number and the localized Floor word with
            // no separators.
            string result = string.Format("{0}{1}{2}", Localization.Get(this.m_FightingProcess.StageName, true), m_FightingProcess.Floor, Localization.Get("Floor", true));
            return result;
        }
    }
    /// <summary> 记录时间 </summary>
    public TimeData[] Time
    {
        get
        {
            return m_FightingProcess.TimeData;
        }
    }
    /// <summary> 记录最后时间 </summary>
    public DateTime LastTime
    {
        get
        {
            // Takes the last TimeData entry, so the array must hold at least one; SettingData
            // schedules the return notification for this time.
            var array = this.Time;
            DateTime result = array[array.Length - 1].Time;
            return result;
        }
    }
    /// <summary> 冒险记录 </summary>
    public string[] Log
    {
        get
        {
            return m_FightingProcess.LogCompiled;
        }
    }
    /// <summary> 佣兵冒险中狀態 </summary>
    public string[] MercenaryStatus
    {
        get
        {
            return m_FightingProcess.MercenaryStatus;
        }
    }
    /// <summary> 佣兵遭遇狀態 </summary>
    public EncounterType[] EncounterType
    {
        get
        {
            return m_FightingProcess.EncounterType;
        }
    }
    /// <summary> 取得战斗记录 </summary>
    public FightingProcess FightingProcess
    {
        get
        {
            return m_FightingProcess;
        }
    }
    /// <summary> 是否为空 </summary>
    public bool IsNull
    {
        get
        {
            return m_FightingProcess == null || string.IsNullOrEmpty(m_FightingProcess.StageName);
        }
    }
    /// <summary> 重置冒险纪录 </summary>
    public void Reset()
    {
        m_Number = 0;
        m_FightingProcess = null;
    }
}
