/*
 * Keeps the editable list of EventData records in one ScriptableObject asset, reached through a
 * lazily loaded static Instance; NewData and RemoveData add and drop list entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventDataObject : ScriptableObject {

    private static EventDataObject instance = null;

    public static readonly string FolderName = "Event";
    public static readonly string Path = FolderName + "/EventData";

    public static EventDataObject Instance {
        get {
            // Loads from Resources at Event/EventData on first use; if no asset is found, null is
            // returned and the load is tried again on the next access.
            if (instance == null) {
                instance = Resources.Load<EventDataObject>(Path);
            }

            return instance;
        }
    }

    [SerializeField]
    private List<EventData> m_EventData = new List<EventData>();
    public List<EventData> GetEventData {
        get { return m_EventData; }
    }

    /// <summary>
    /// 新增資料庫
    /// </summary>
    public void NewData() {
        EventData data = new EventData();
        data.RandomId("Event", false);
        m_EventData.Add(data);
    }

    /// <summary>
    /// 移除資料
    /// </summary>
    public void RemoveData(EventData data) {
        if (data == null) {
            return;
        }

        if (m_EventData.Contains(data)) {
            m_EventData.Remove(data);
        }
    }
}
