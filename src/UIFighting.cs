/*
 * Shows a fight log as a scroll list of pooled entries, in two modes. Init(LogRecords) loads the
 * whole log at once and replays it one entry per second, calling PlayUnitAction or PlayEventAction
 * with running battle and event counters. Init(SetOffLog) adds, on each tick, only the entries
 * whose time has passed, until the log is complete, then shows a button to collect drops or
 * return. Both modes share m_RepeatAction, which Update calls once a second while it is set. The
 * owner must assign the public callbacks before Init, because Init calls Play and SetData calls
 * the unit and event actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UIFighting : MonoBehaviour 
{
	[SerializeField] UIGrid m_UIGrid;
	[SerializeField] UIScrollView m_UIScrollView;
	[SerializeField] UILabel	m_Title;
	[SerializeField] UILabel 	m_GetButton;
	[SerializeField] UIButton[] m_UIButton;
	[SerializeField] GameObject m_PlayButtonParent;
	[SerializeField] UIToggle m_AutoDrag;

	/// <summary>
	/// Entries currently shown, in log order. Its count is both the number shown and the next log
	/// index to add.
	/// </summary>
	List<UIFightingLog> m_UIFightingLog = new List<UIFightingLog>(128);
	bool m_UseAutoDrag;
	System.Action m_RepeatAction;
	/// <summary>
	/// Seconds between ticks. m_Time counts down from this value and is reset after each tick.
	/// </summary>
	const float m_UpdateTime = 1.0f;
	float m_Time = m_UpdateTime;
	/// <summary>
	/// Battle and event counters for entries shown or played so far. They choose which unit or
	/// event animation plays.
	/// </summary>
	int m_BattleIndex;
	int m_EventIndex;

	UIButton GetButton
	{
		get
		{
			return m_UIButton[0];
		}
	}

	UIButton PlayButton
	{
		get
		{
			return m_UIButton[1];
		}
	}

	UIButton PauseButton
	{
		get
		{
			return m_UIButton[2];
		}
	}

	UIButton ReloadButton
	{
		get
		{
			return m_UIButton[3];
		}
	}
	public delegate bool isFinish ();
	public isFinish IsFinish;
	private delegate int lastBattleIndex ();
	lastBattleIndex GetLastBattleIndex;
	public System.Action<int> PlayUnitAction;
	public System.Action<int> PlayEventAction;
	public System.Action Play;
	public System.Action Pause;
	public System.Action RePlay;

	public void SetDepth (int value)
	{
		m_UIGrid.GetComponent<UIPanel>().depth = value;
	}

	public void Init(LogRecords logRecords)
	{
		int lastBattle = logRecords.FightingProcess.FightingCount() - 1;
		// Index of the fight's final battle. SetData plays it when the log ends without a new
		// battle.
		GetLastBattleIndex = () => {
			return lastBattle;
		};

		// With times ignored, SetData adds every entry at once. The counters it advanced are reset
		// just below, so replay starts from the beginning.
		SetData(logRecords.StageFullName,logRecords,false);
		GetButton.gameObject.SetActive(false);
		m_AutoDrag.gameObject.SetActive(false);
		m_PlayButtonParent.SetActive(true);

		// Enabling the component lets Update drive m_RepeatAction; disabling it pauses playback.
		System.Action<bool> setEnabled = (on) => {
			enabled = on;
		}; 
		setEnabled(false);

		m_EventIndex = m_BattleIndex = 0;

		// logIndex is the entry last played. count is captured now, so replay stops at the last
		// entry loaded here.
		int logIndex = 0;
		int count = m_UIFightingLog.Count;
		m_RepeatAction = () => {
			// Each tick advances one entry, plays its unit or event animation, and scrolls it into
			// view. Entry 0 is never played by a tick: with 5 entries, ticks play 1 to 4 and then
			// disable the component.
			if(logIndex < count - 1)
			{
				logIndex++;
				EncounterType type = logRecords.FightingProcess.EncounterType[logIndex];
				if(type == EncounterType.Battle)
				{
					PlayUnitAction(m_BattleIndex);
					m_BattleIndex++;
				}
					
				else if(FightingProcess.IsEvent(type))
				{
					PlayEventAction(m_EventIndex);
					m_EventIndex++;
				}
				MoveToVertical(UpAndDown.Up,logIndex);
			}
			else
			{
				setEnabled(false);
			}
		};

		Play();
		// Cleared first, so a view set up again runs only this log's handlers.
		PlayButton.onClick.Clear();
		PlayButton.onClick.Add(new EventDelegate(() => {
			if(!IsFinish())
			{
				Play();
    			setEnabled(true);
			}
		}));
		PauseButton.onClick.Clear();
		PauseButton.onClick.Add(new EventDelegate(() => {
			if(!IsFinish())
			{
				Pause();
    			setEnabled(false);
			}
		}));
		ReloadButton.onClick.Clear();
		ReloadButton.onClick.Add(new EventDelegate(() => {
			// Reload rewinds all three counters and restarts playback, even after the end.
			logIndex = m_EventIndex = m_BattleIndex = 0;
			RePlay();
    		setEnabled(true);
		}));
	}

	public void Init(SetOffLog setOffLog)
	{
		// Counters are reset so that SetData's first pass recounts the types of entries that are
		// already shown.
		m_EventIndex = m_BattleIndex = 0;

		FightingProcess log = setOffLog.GetLogRecords.FightingProcess;
		bool isWin = log.IsWin();
		m_GetButton.text = Localization.Get(isWin ? "ExploringItems" : "ReturnCamp");
		GetButton.onClick.Clear();
		// A win opens the drop window with this log. A loss calls ReturnUpgrade on the save and
		// closes the fight window.
		GetButton.onClick.Add(new EventDelegate(() => {
			UIManager uiManager = UIManager.Instance;
			if(isWin)
			{
				UIDropWindow uiDropWindow = UIManager.Window<UIDropWindow>();
				uiDropWindow.SetOffLog = setOffLog;
				uiManager.ShowWindow<UIDropWindow>(UILayerType.None);
			}
			else
			{
				DataManager.GetSaveData().ReturnUpgrade(setOffLog);
				uiManager.HideWindow<UIFightingWindow>();
			}
		}));

		int lastBattle = log.FightingCount() - 1;
		GetLastBattleIndex = () => {
			return lastBattle;
		};

		Play();
		// Each tick adds the entries whose time has come. Once all are shown, the auto-scroll
		// toggle is hidden, ticking stops because the action is cleared, and the get button
		// appears.
		m_RepeatAction = () => {
			bool finish = SetData(setOffLog.StageName,setOffLog.GetLogRecords,true);
			if(finish)
			{
				m_AutoDrag.gameObject.SetActive(false);
				m_RepeatAction = null;
			}
			GetButton.gameObject.SetActive(finish);
		};
		// Runs once now, so past entries appear without waiting for the first tick.
		m_RepeatAction();
		m_AutoDrag.value = false;
		m_AutoDrag.onChange.Clear();
		m_AutoDrag.onChange.Add(new EventDelegate(() => {
			m_UseAutoDrag = m_AutoDrag.value;
		}));
	}


	void Update ()
	{
		// A null action is how live mode stops once the log is complete.
		if(m_RepeatAction == null)
		{
			return;
		}
		
		if(m_Time <= 0f)
		{
			m_Time = m_UpdateTime;
			m_RepeatAction();
			// Auto-drag scrolls to the newest entry after each tick.
			if(m_UseAutoDrag)
			{
				MoveToVertical(UpAndDown.Down,-1);
			}
		}
		else
		{
			m_Time -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Appends pooled entries from the first unshown index. When useUpdateTime is set, it stops at
	/// the first entry timed in the future. Returns whether every log entry is now shown.
	/// </summary>
	bool SetData (string stageName,LogRecords logRecords,bool useUpdateTime)
	{
		m_Title.text = stageName;

		Transform tf = m_UIGrid.transform;
		int shownCount = m_UIFightingLog.Count;
		bool isBattle = false;
		bool isEvent = false;

		int logCount = logRecords.Time.Length;
		System.DateTime now = System.DateTime.Now;

		// With both counters at zero and entries already shown, the counters are rebuilt from
		// those entries' types, so later indices continue from them.
		if(m_BattleIndex == 0 && m_EventIndex == 0)
		{
			for (int i = 0; i < shownCount; i++)
			{
				EncounterType type = logRecords.EncounterType[i];
				if(type == EncounterType.Battle)
				{
					m_BattleIndex++;
				}
				else if(FightingProcess.IsEvent(type))
				{
					m_EventIndex++;
				}
			}
		}
		// New entries start after those already shown.
		for (int i = shownCount; i < logCount; i++) 
		{
			System.DateTime time = logRecords.Time[i].Time;
			if(time > now && useUpdateTime)
			{
				break;
			}
			EncounterType type = logRecords.EncounterType[i];
			// Entries added when nothing was shown before are not counted and trigger no
			// animation; only later additions do.
			if(shownCount != 0)
			{
				if(type == EncounterType.Battle)
				{

					m_BattleIndex++;
					isBattle = true;
				}
				else if(FightingProcess.IsEvent(type))
				{

					m_EventIndex++;
					isEvent = true;
				}
			}
			UIFightingLog uiFightingLog = GetPool<UIFightingLog>.Get(32);
			Transform log = uiFightingLog.transform;
			log.parent = tf;
			string logText = logRecords.Log[i];
			// Every log text must contain a newline; the text before it becomes the entry title.
			int startIndex = logText.IndexOf("\n");
			string title = logText.Substring(0,startIndex);

			uiFightingLog.SetData(time,title,logRecords.MercenaryStatus[i],logText,type);
			m_UIFightingLog.Add(uiFightingLog);
		}

		shownCount = m_UIFightingLog.Count;

		bool finish = shownCount == logCount;

		int lastBattleIndex = m_BattleIndex - 1;

		// When the log ends without a new battle and the last battle played is not the final one,
		// the final battle plays. With a final index of 4 and m_BattleIndex at 3 (so 2 was last
		// played), battle 4 plays.
		if(finish && !isBattle && GetLastBattleIndex() != lastBattleIndex)
		{
			isBattle = true;
			lastBattleIndex = GetLastBattleIndex();
		}

		// A battle wins over an event when both were added in one call. The event played is the
		// latest one counted.
		if(isBattle)
		{
			PlayUnitAction(lastBattleIndex);
		}

		else if(isEvent)
		{
			PlayEventAction(m_EventIndex-1);
		}

		m_UIGrid.Reposition();
		GameObject go = m_UIGrid.gameObject;
		go.SetActive(false);
		go.SetActive(true);

		return finish;
	}

	enum UpAndDown
	{
		Up,
		Down,
	}

	/// <summary>
	/// Scrolls so that m_UIFightingLog[index - 1] is 100 units below the panel's top or bottom edge
	/// midpoint; -1 means the last entry. Uses a SpringPanel with strength 13, and does nothing
	/// when the entry number is 0. NGUI's worldCorners order is bottom-left, top-left, top-right,
	/// bottom-right.
	/// </summary>
	void MoveToVertical (UpAndDown type,int index = -1)
	{
		int entry;
		if(index == -1)
		{
			entry = m_UIFightingLog.Count;
		}
		else
		{
			entry = index;
		}
		if(entry == 0)
		{
			return;
		}

		Vector3[] corners = m_UIScrollView.panel.worldCorners;
		Vector3 edge;
		if(type == UpAndDown.Up)
		{
			edge = (corners[1] + corners[2]) * 0.5f;
		}
		else
		{
			edge = (corners[0] + corners[3]) * 0.5f;
		}

		Transform panelTF = m_UIScrollView.panel.transform;
		Vector3 entryPosition = panelTF.InverseTransformPoint(m_UIFightingLog[entry-1].transform.position);


		entryPosition.y = entryPosition.y - 100;


		Vector3 edgePosition = panelTF.InverseTransformPoint(edge);
		Vector3 offset = entryPosition - edgePosition;
		// Offsets along axes the scroll view cannot move on are zeroed, so the spring only moves
		// along allowed axes.
		if (!m_UIScrollView.canMoveHorizontally) offset.x = 0f;
		if (!m_UIScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;

		SpringPanel.Begin(m_UIScrollView.panel.cachedGameObject, panelTF.localPosition - offset, 13);
	}

	/// <summary>
	/// Returns all entries to the pool and stops ticking; play-control handlers stay attached until
	/// the next Init replaces them.
	/// </summary>
	public void OnHide ()
	{
		int count = m_UIFightingLog.Count;
		for (int i = 0; i < count; i++) 
		{
			GetPool<UIFightingLog>.ReturnToPool(m_UIFightingLog[i]);
		}
		m_UIFightingLog.Clear();
		GetButton.onClick.Clear();
		m_RepeatAction = null;
	}

	public void RetrneButton ()
	{
		UIManager.Instance.HideWindow<UIFightingWindow>();
	}
}
