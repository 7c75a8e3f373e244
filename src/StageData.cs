/*
 * Describes one stage: its name, prefab, music, enemy groups, events and clamped battle and event
 * limits. The stage length is kept in a serialized three-int hours/minutes/seconds array because
 * the TimeSpan field is not serialized. m_IsZeroTime lets an intended length of zero be told apart
 * from a length that has not been built yet.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class StageData {
	[SerializeField]
	string m_StageName = string.Empty;
	TimeSpan m_StageLength;
	[SerializeField]
	bool m_IsZeroTime = false;
	[SerializeField]
	List<EnemyGroup> m_EnemyGroup = new List<EnemyGroup>();
	[SerializeField]
	int m_BattleRangeMin = 1;
	[SerializeField]
	int m_BattleRangeMax = 10;
	[SerializeField]
	List<EventData> m_EventData = new List<EventData>();
	[SerializeField]
	int m_EventMaxNumber = 3;
	[SerializeField]
	string m_PrefabName = string.Empty;
	[SerializeField]
	string m_StageBgm = string.Empty;
	[SerializeField]
	int[] m_TempTime = new int[3];
	public string StageName {
		get {
			return m_StageName;
		}
		set {
			m_StageName = value;
		}
	}
	public string StageNameLocal {
		get {
			return Localization.Get(m_StageName, true);
		}
	}

	public string PrefabName {
		get {
			return m_PrefabName;
		}
		set {
			m_PrefabName = value;
		}
	}
	public string StageBgm {
		get {
			return m_StageBgm;
		}
		set {
			m_StageBgm = value;
		}
	}

	/// <summary>
	/// The result is the highest FloorMax among the enemy groups, or 0 when there are none.
	/// </summary>
	public int GetMaxFloor () {
		int floor = 0;
		for (int vCount = 0, vLength = m_EnemyGroup.Count; vCount < vLength; vCount++) {
			int temp = m_EnemyGroup[vCount].FloorMax;
			if (floor < temp) {
				floor = temp;
			}
		}
		return floor;
	}

	public void SetStageLength (int[] time) {
		// Only arrays of exactly three items are accepted, and a length equal to the current one
		// is left untouched.
		if (time.Length != 3) {
			return;
		}
				if (time [0] == GetStageLength.Hours && time [1] == GetStageLength.Minutes && time [2] == GetStageLength.Seconds) {
						return;
				}
				for (int vCount = 0, vLength = time.Length; vCount < vLength; vCount++) {
						m_TempTime [vCount] = time [vCount];
				}
				// TimeSpan normalizes overflow, so {0, 0, 90} becomes 1 minute 30 seconds, even
				// though the raw 90 is what is stored in m_TempTime.
				m_StageLength = new TimeSpan (time [0], time [1], time [2]);
				if (m_StageLength == TimeSpan.Zero) {
						m_IsZeroTime = true;
				} else {
						m_IsZeroTime = false;
				}
    }

    public TimeSpan GetStageLength {
		get {
			//初始设置
			if (m_StageLength == TimeSpan.Zero && !m_IsZeroTime) {
				m_StageLength = new TimeSpan(m_TempTime[0], m_TempTime[1], m_TempTime[2]);
			}
			return m_StageLength;
		}
	}

	public int BattleRangeMin {
		get {
			return m_BattleRangeMin;
		}
		set {
			m_BattleRangeMin = value;
			// The minimum stays at or above 0 and never above the maximum. The maximum has no
			// floor of its own beyond the current minimum.
			if (m_BattleRangeMin < 0) {
				m_BattleRangeMin = 0;
			} else if (m_BattleRangeMin > m_BattleRangeMax) {
				m_BattleRangeMin = m_BattleRangeMax;
			}
		}
	}
	public int BattleRangeMax {
		get {
			return m_BattleRangeMax;
		}
		set {
			m_BattleRangeMax = value;
			if (m_BattleRangeMax < m_BattleRangeMin) {
				m_BattleRangeMax = m_BattleRangeMin;
			}
		}
	}

	public int EventMaxNumber {
		get {
			return m_EventMaxNumber;
		}
		set {
			m_EventMaxNumber = value;
			if (m_EventMaxNumber < 0) {
				m_EventMaxNumber = 0;
			}
		}
	}

	public List<EnemyGroup> GetEnemyGroup {
		get {
			return m_EnemyGroup;
		}
	}
	public List<EventData> GetEventData {
		get {
			return m_EventData;
		}
	}
}
