/*
 * Records one expedition that has set off and waits to be claimed: the party's IDs, start and end
 * text, the LogRecords with its fight, per-mercenary exp and loyalty, and the drops. Drops are
 * kept live in a non-serialized array and are also split into equipment and item save lists. After
 * loading, DropData rebuilds the array from those lists. SaveData holds up to three of these, and
 * ReturnUpgrade consumes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> 撤退冒险纪录 </summary>
[Serializable]
public class SetOffLog
{
    /// <summary> 所有成员 </summary>
    [SerializeField]
    private string[] m_MercenaryID;
    /// <summary> 撤退时间 </summary>
    [SerializeField]
    private string[] m_Time;
    /// <summary> 战斗记录 </summary>
    [SerializeField]
    private LogRecords m_LogRecords;
    /// <summary> 掉落资料 </summary>
    private Item[] m_DropData;
    /// <summary> 装备类 </summary>
    [SerializeField]
    private List<EquipmentSave> m_EquipmentSave;
    /// <summary> 道具类 </summary>
    [SerializeField]
    private List<ItemSave> m_ItemSave;
    /// <summary> 获得经验 </summary>
    [SerializeField]
    private int[] m_Exp;
    /// <summary> 忠诚度 </summary>
    [SerializeField]
    private int[] m_Loyalty;
    /// <summary> 设置参数 </summary>
    public SetOffLog(List<Mercenary> mercenary, DateTime startTime, DateTime endTime, LogRecords logRecords, Item[] dropData, int[] exp, int[] loyalty)
    {
        // Three ID slots for the party; more than three mercenaries would overflow the array, and
        // unused slots stay null.
        m_MercenaryID = new string[3];
        for (int i = 0, count = mercenary.Count; i < count; i++)
        {
            m_MercenaryID[i] = mercenary[i].ID;
        }
        m_Time = new string[2];
        m_Time[0] = TimeFormat(startTime);
        m_Time[1] = TimeFormat(endTime);
        m_LogRecords = logRecords;
        m_DropData = dropData;
        m_Exp = exp;
        m_Loyalty = loyalty;
        // A drop goes to the equipment list when its DropType is Equipment and is otherwise cast
        // to ItemData; each list stays null until its first entry.
        for (int i = 0, length = dropData.Length; i < length; i++)
        {
            if (dropData[i].GetDropType == DropType.Equipment)
            {
                if (m_EquipmentSave == null)
                {
                    m_EquipmentSave = new List<EquipmentSave>(32);
                }
                var equipmentData = (EquipmentData)dropData[i];
                EquipmentSave equipmentSave = EquipmentSave.Default;
                equipmentSave = equipmentSave.SetData(equipmentData);
                m_EquipmentSave.Add(equipmentSave);
            }
            else
            {
                if (m_ItemSave == null)
                {
                    m_ItemSave = new List<ItemSave>(32);
                }
                var itemData = (ItemData)dropData[i];
                ItemSave itemSave = ItemSave.Default;
                itemSave = itemSave.SetData(itemData);
                m_ItemSave.Add(itemSave);
            }
        }
    }
    /// <summary> 冒险地区名称 </summary>
    public string StageName
    {
        get
        {
            return m_LogRecords.StageFullName;
        }
    }
    /// <summary> 冒险资料 </summary>
    public string[] MercenaryID
    {
        get
        {
            return m_MercenaryID;
        }
    }
    /// <summary> 发出时间 </summary>
    public string StartTime
    {
        get
        {
            return m_Time[0];
        }
    }
    /// <summary> 发出时间 </summary>
    public string EndTime
    {
        get
        {
            return m_Time[1];
        }
    }
    public bool IsNull
    {
        get
        {
            // Counts as empty when the fight has no stage name, and SaveData then treats the slot
            // as free.
            return string.IsNullOrEmpty(m_LogRecords.FightingProcess.StageName);
        }
    }
    /// <summary> 取得战斗记录 </summary>
    public LogRecords GetLogRecords
    {
        get
        {
            return m_LogRecords;
        }
    }
    /// <summary> 取得道具清单 </summary>
    public Item[] DropData
    {
        get
        {
            if (m_DropData == null)
            {
                // Rebuilt only when the array is missing, as after deserialization: equipment
                // comes first, then items, so mixed drops come back grouped by kind. With no saved
                // drops the array stays null.
                int equipmentCount = (m_EquipmentSave != null) ? m_EquipmentSave.Count : 0;
                int itemCount = (m_ItemSave != null) ? m_ItemSave.Count : 0;
                int dropCount = equipmentCount + itemCount;
                if (dropCount != 0)
                {
                    m_DropData = new Item[dropCount];
                    if (equipmentCount > 0)
                    {
                        for (int i = 0; i < equipmentCount; i++)
                        {
                            m_DropData[i] = m_EquipmentSave[i].GetEquipment();
                        }
                    }
                    if (itemCount > 0)
                    {
                        for (int i = 0; i < itemCount; i++)
                        {
                            m_DropData[equipmentCount + i] = m_ItemSave[i].GetItem();
                        }
                    }
                }
            }
            return m_DropData;
        }
    }
    /// <summary> 获得经验 </summary>
    public int[] Exp
    {
        get
        {
            return m_Exp;
        }
    }
    /// <summary> 忠诚度 </summary>
    public int[] Loyalty
    {
        get
        {
            return m_Loyalty;
        }
    }
    /// <summary> 時間格式化 </summary>
    private string TimeFormat(DateTime time)
    {
        // Formats as month/day hour:minute with no zero padding, e.g. 9:05 on 3 July gives 7/3
        // 9:5.
        return string.Format("{0}/{1} {2}:{3}", new object[] { time.Month, time.Day, time.Hour, time.Minute });
    }
}
