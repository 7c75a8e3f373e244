/*
 * Stores a moment as six serialized ints, year through second, and caches the DateTime built from
 * them; after loading, the cache is rebuilt on first read. Maturity tells whether a set time has
 * passed.
 */
using System;
using UnityEngine;

/// <summary> 時間資料 </summary>

[Serializable]
public class TimeData
{
    [SerializeField]
    private int[] m_TempTime = new int[6];
    private DateTime? m_Time;

    public TimeData()
    {
    }
    public TimeData(DateTime time)
    {
        SetTime(time);
    }
    public void SetTime(DateTime time)
    {
        m_TempTime[0] = time.Year;
        m_TempTime[1] = time.Month;
        m_TempTime[2] = time.Day;
        m_TempTime[3] = time.Hour;
        m_TempTime[4] = time.Minute;
        m_TempTime[5] = time.Second;
        m_Time = time;
    }
    public DateTime Time
    {
        get
        {
            if (m_Time == null)
            {
                // Built only when no cached value exists; a time never set (year 0) reads as
                // TimeZero. SetTime keeps both forms in step.
                m_Time = m_TempTime[0] == 0 ? TimeZero : new DateTime(m_TempTime[0], m_TempTime[1], m_TempTime[2], m_TempTime[3], m_TempTime[4], m_TempTime[5]);
            }
            return m_Time.Value;
        }
    }
    public bool Maturity
    {
        get
        {
            // The zero-tick value means unset and never counts as matured; any other time matures
            // once the local clock passes it.
            if (Time == TimeZero)
            {
                return false;
            }
            if (DateTime.Now > Time)
            {
                return true;
            }
            return false;
        }
    }
    public static readonly DateTime TimeZero = new DateTime(0L);
}
