/*
 * Lists the save's combat log records. Each record gets a pooled row showing its last timestamp,
 * its stage name and its last mercenary status line. OnHide clears each row's callback and returns
 * the row to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICombatRecord : MonoBehaviour
{
    [SerializeField]
    private UIGrid m_UIGrid;

    private List<UICombatRecordLog> m_UICombatRecordLog = new List<UICombatRecordLog>(128);

    public void Init()
    {
        List<LogRecords> recordDatas = DataManager.GetSaveData().GetLogRecords;
        Transform grid = m_UIGrid.transform;
        for (int i = 0, max = recordDatas.Count; i < max; i++)
        {
            UICombatRecordLog data = GetPool<UICombatRecordLog>.Get(32);
            data.transform.parent = grid;
            LogRecords logData = recordDatas[i];

            TimeData[] times = logData.Time;
            // The last element of each array is the one shown.
            DateTime time = times[times.Length - 1].Time;

            string[] MercenaryStatus = logData.MercenaryStatus;
            string content = MercenaryStatus[MercenaryStatus.Length - 1];

            data.SetData(time, logData.StageFullName, content,
                () => { return logData; });
            m_UICombatRecordLog.Add(data);
        }

        m_UIGrid.Reposition();

        GameObject obj = m_UIGrid.gameObject;
        obj.SetActive(false);
        obj.SetActive(true);
    }

    public void OnHide()
    {
        for (int i = 0, max = m_UICombatRecordLog.Count; i < max; i++)
        {
            // Cleared before pooling so a reused row holds no old record.
            m_UICombatRecordLog[i].m_LogRecordsAction = null;
            GetPool<UICombatRecordLog>.ReturnToPool(m_UICombatRecordLog[i]);
        }
        m_UICombatRecordLog.Clear();
    }

    public void RetrneButton()
    {
        // Return button, which goes back to the campsite window.
        Singleton<UIManager>.Instance.ShowWindow<UICampsiteWindow>(UILayerType.None);
    }
}
