/*
 * Sets up the expedition launch panel. It lists actionable mercenaries as toggle rows with
 * portraits, lets the player pick a stage and a floor from two popup lists and change stage
 * difficulty, then starts the fight coroutine with the chosen mercenaries. Init may run many
 * times: handlers are attached only on the first run, detected by empty event lists, while the
 * rows and the stage list are rebuilt each time. Portrait animations return BreakUpdate callbacks
 * that Update polls, and the component stays enabled only while some are pending.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIExploreSetOff : UIExplore
{
	/// <summary>
	/// The enum value doubles as an index into m_UIButtonSprite for Floor; Fighting is recolored
	/// through its button instead.
	/// </summary>
	enum ButtonType
	{
		Floor = 0,
		Fighting = 1
	}

	[SerializeField] UISprite[] m_UIButtonSprite;
	[SerializeField] UIButton[] m_UIButton;
	[SerializeField] UIPopupList[] m_PopupList;
	[SerializeField] UIToggle[] m_UIToggle;
	[SerializeField] UnitImage[] m_UnitImage;
	[SerializeField] UILabel m_SifficultyUpLevel;
	[SerializeField] GameObject m_SifficultyUpObj;
	UIPopupList PopupList1
	{
		get
		{
			return m_PopupList[0];
		}
	}

	UIPopupList PopupList2
	{
		get
		{
			return m_PopupList[1];
		}
	}

	UIButton FightingButton
	{
		get
		{
			return m_UIButton[0];
		}
	}

	UIButton DifficultyUp
	{
		get
		{
			return m_UIButton[1];
		}
	}

	UIButton DifficultyDown
	{
		get
		{
			return m_UIButton[2];
		}
	}

	const string m_AniReady = "player_fighting_ready";
	const string m_AniGo = "player_fighting_go";
	/// <summary>
	/// Actionable mercenaries in save order. Row i (toggle, portrait, name label) maps to entry i,
	/// and Fighting relies on that mapping.
	/// </summary>
	List<Mercenary> m_TempMercenary = new List<Mercenary>();
	/// <summary>
	/// Pending animation callbacks. m_OnUpdateCount tracks how many there are, so Update can loop
	/// over them and the component can switch off at zero.
	/// </summary>
	List<BreakUpdate> m_OnUpdate = new List<BreakUpdate>();
	int m_OnUpdateCount;

	/// <summary>
	/// Fighting sets both the default and hover colors, to white or gray. Any other type uses its
	/// enum value as a sprite index and sets the alpha to 1 or 0.5.
	/// </summary>
	void ChangeColor (ButtonType type, bool white)
	{
		if(type == ButtonType.Fighting)
		{
			Color c = white ? Color.white : Color.gray;
			FightingButton.defaultColor = c;
			FightingButton.hover = c;
		}
		else
		{
			float a = white ? 1 : 0.5f;
			m_UIButtonSprite[(int)type].alpha = a;
		}
	}

	public override void Init (SaveData save,SetOffLog setOffLog)
	{
		// Starts disabled, so Update runs only after an animation registers a callback.
		enabled = false;

		m_TempMercenary.Clear();
		List<Mercenary> mercenarys = save.Mercenarys;
		int count = mercenarys.Count;
		for (int i = 0; i < count; i++)
		{
			if(mercenarys[i].Actionable)
			{
				m_TempMercenary.Add(mercenarys[i]);
			}
		}
		count = m_TempMercenary.Count;

		// With no actionable mercenary, the rows are left as they are.
		if(count > 0)
		{
			// Rows are driven by the label count, so m_UIToggle and m_UnitImage need at least as
			// many entries. With 3 labels and 2 mercenaries, rows 0 and 1 are shown and row 2 is
			// hidden.
			int mercenaryMaxNumber = MercenaryName.Length;
			for (int i = 0; i < mercenaryMaxNumber; i++)
			{
				bool active = false;
				string mercenaryName = string.Empty;
				UIToggle uiToggle = m_UIToggle[i];
				List<EventDelegate> eventList = uiToggle.onChange;
				GameObject go = uiToggle.gameObject;
				UnitImage unitImage = m_UnitImage[i];
				// Added once per toggle and reused by later inits. It captures this row's toggle
				// and portrait, and reacts only when the row is switched on.
				if(eventList.Count == 0)
				{
					eventList.Add(new EventDelegate(() => {
						if(uiToggle.value)
						{
							PlayAnimation(unitImage,m_AniReady);
							Singleton<AudioManager>.Instance.Play("Music0_96",AudioManager.CategoryType.UI,PlayAudioOptions.None);
                        }
					}));
				}
				if(i < count)
				{
					active = true;
					Mercenary mercenary = m_TempMercenary[i];
					mercenaryName = FightingData.LogData(mercenary,false,true,false);
					unitImage.SetData(mercenary);
					go.SetActive(true);
				}
				else
				{
					go.SetActive(false);
				}
				// Hidden rows also have their toggle disabled, and every row starts unselected.
				uiToggle.enabled = active;
				uiToggle.value = false;
				MercenaryName[i].text = mercenaryName;
			}
		}

		// This handler captures the save from the first Init. It reads m_TempMercenary at click
		// time, so it sees the list that later inits cleared and refilled.
		if(FightingButton.onClick.Count == 0)
		{
			FightingButton.onClick.Add(new EventDelegate(() => {
				Fighting(m_TempMercenary,save);
			}));
		}

		bool difficultyUp = save.GetUnlock(SaveData.UnlockType.DifficultyUp);
		// PopupList1 having no handlers marks the first init, so the button handlers are added
		// once; the stage list is built on every init, so stages cleared since then are listed.
		bool firstInit = PopupList1.onChange.Count == 0;
		if(firstInit)
		{
			ChangeColor(ButtonType.Floor,false);
			ChangeColor(ButtonType.Fighting,false);
		}
		StageDataObject stageDataObj = DataManager.GetStageData();
		int stageCount = stageDataObj.StageCount;
		List<StageData> stage = stageDataObj.m_StageData;
		int clearNumber = save.StageClearNumber;

		// The clear number is clamped to pick how many stages are listed. With 10 stages and 4
		// cleared, 5 are listed. With 12 recorded, 10 are listed and ReturnStageClearNumber is
		// called on the save.
		if(clearNumber > stageCount)
		{
			clearNumber = stageCount;
			save.ReturnStageClearNumber();
		}
		else if(clearNumber < stageCount)
		{
			clearNumber += 1;
		}

		PopupList1.isLocalized = true;
		PopupList1.Clear();
		for (int i = 0; i < clearNumber; i++)
		{
			PopupList1.AddItem(stage[i].StageName);
		}
		if(firstInit)
		{
			// Choosing a stage sets the title, shows its difficulty, rebuilds the floor list, and
			// shows the difficulty controls if they are unlocked.
			PopupList1.onChange.Add(new EventDelegate(() => {
				string name = PopupList1.value;
				if(!string.IsNullOrEmpty(name))
				{
					Title1 = Localization.Get(name);
					UpdateDifficultyUpLevel(save,name);
					PopupListReset(stage,name);
					m_SifficultyUpObj.SetActive(save.GetUnlock(SaveData.UnlockType.DifficultyUp));
					ChangeColor(ButtonType.Floor,true);
				}
			}));
			PopupList2.onChange.Add(new EventDelegate(() => {
				string value = PopupList2.value;
				if(!string.IsNullOrEmpty(value))
				{
					// The floor number is the 1-based position of the chosen text in the list, so
					// the third entry is floor 3.
					int floorNumber = PopupList2.items.IndexOf(value) + 1;
					Title2 = LocalizationUtils.Format("NumberOfFloor",floorNumber);
					ChangeColor(ButtonType.Fighting,true);
				}
			}));
			DifficultyUp.onClick.Add(new EventDelegate(() => {
				DifficultyUpDown(save,true);
			}));
			DifficultyDown.onClick.Add(new EventDelegate(() => {
				DifficultyUpDown(save,false);
			}));
		}

		// Difficulty controls appear only when the unlock is held and a stage is already chosen.
		m_SifficultyUpObj.SetActive(difficultyUp && HaveSelectStage());
	}

	/// <summary>
	/// Registers the returned BreakUpdate, if there is one, and enables the component so Update
	/// polls it. An effect named sfx_ plus the clip name is then parented to the unit, reset to the
	/// unit's origin and scale, and played.
	/// </summary>
	void PlayAnimation (UnitImage unitImage, string clipName, Action onFinish = null)
	{
		BreakUpdate breakUpdate = unitImage.PlayAnimation(clipName, onFinish);
		if(breakUpdate != null)
		{
			m_OnUpdate.Add(breakUpdate);
			m_OnUpdateCount++;
			enabled = true;
		}

		GameSFX gameSFX = SFXManager.Instance.Get("Sfx/","sfx_" + clipName,3);
		if(gameSFX != null)
		{
			Transform sfx = gameSFX.transform;
			sfx.parent = unitImage.UnitTransform;
			sfx.localPosition = Vector3.zero;
			sfx.localScale = Vector3.one;
			gameSFX.Play();
		}
	}

	void RemoveUpdate (BreakUpdate breakUpdate)
	{
		// The counter drops only when a callback was actually removed; at zero the component
		// switches itself off.
		if(m_OnUpdate.Remove(breakUpdate))
		{
			m_OnUpdateCount--;
			if(m_OnUpdateCount == 0)
			{
				enabled = false;
			}
		}
	}

	void Update ()
	{
		// A callback that returns false is finished and is removed. The entry that shifts into its
		// slot is polled on the next frame.
		for (int i = 0; i < m_OnUpdateCount; i++)
		{
			BreakUpdate breakUpdate = m_OnUpdate[i];
			if(!breakUpdate())
			{
				RemoveUpdate(breakUpdate);
			}
		}
	}

	public void ToggleMoveOut ()
	{
		int count = m_UIToggle.Length;
		for (int i = 0; i < count; i++)
		{
			m_UIToggle[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stops when no mercenary is listed, or with a warning when no floor is chosen, because
	/// floorNumber then stays -1.
	/// </summary>
	void Fighting (List<Mercenary> mercenarysData,SaveData save)
	{
		if(mercenarysData.Count == 0)
		{
			return;
		}

		Fighting fighting = DataManager.GetFighting();
		string floor = PopupList2.value;
		int floorNumber = -1;
		if(!string.IsNullOrEmpty(floor))
		{
			floorNumber = PopupList2.items.IndexOf(floor) + 1;
		}
		if(floorNumber == -1)
		{
			Debug.LogWarning(string.Format("[{0}] floor value error",PopupList2.value));
			return;
		} 
		List<Mercenary> mercenarysList = new List<Mercenary>();
		int count = m_UIToggle.Length;
		// Toggle i selects m_TempMercenary entry i, matching the rows that Init built.
		for (int i = 0; i < count; i++)
		{
			if(m_UIToggle[i].value)
			{
				mercenarysList.Add(mercenarysData[i]);
			}
		}
		if(mercenarysList.Count == 0)
		{
			YesModalViewWindow.ShowPopup(Localization.Get("NoMercenary"));
			return;
		}

		// FightingStart decides when to run this. It plays the go animation on each selected
		// portrait and passes onFinish only to the first one.
		Action<Action> action = (Action onFinish) => {
			bool first = false;
			for (int i = 0; i < count; i++)
			{
				if(m_UIToggle[i].value)
				{
					PlayAnimation(m_UnitImage[i],m_AniGo,first ? null : onFinish);
					first = true;
				}
			}
		};


		string stageName = PopupList1.value;
		// The difficulty is read with StageDifficulty(name, -5), the same call the level label
		// uses.
		StartCoroutine(fighting.FightingStart(mercenarysList,stageName,floorNumber,save.StageDifficulty(stageName,-5),action));
	}

	/// <summary>
	/// Floor entries show cumulative time. With a 45-minute stage length and 3 floors, the entries
	/// read 1 at 00:45, 2 at 01:30 and 3 at 02:15, each number followed by the localized Floor
	/// text.
	/// </summary>
	void PopupListReset (List<StageData> stageData,string stageName)
	{
		// The floor picked for the previous stage is dropped with its list.
		PopupList2.Clear();
		PopupList2.value = null;
		Title2 = Localization.Get("SelectFloor");
		ChangeColor(ButtonType.Fighting,false);
		for (int i = 0, l = stageData.Count; i < l; i++)
		{
			if(stageData[i].StageName == stageName)
			{
				int floor = stageData[i].GetMaxFloor();
				TimeSpan ts = stageData[i].GetStageLength;
				TimeSpan finishTime = TimeSpan.Zero;
				for (int j = 0; j < floor ; j++)
				{
					int floorNumber = j+1;
					finishTime += ts;
					PopupList2.AddItem(string.Format("{0}{1} {2}:{3}",floorNumber,Localization.Get("Floor"),finishTime.Hours.ToString("00"),finishTime.Minutes.ToString("00")));
				}
				break;
			}
		}
	}

	bool HaveSelectStage ()
	{
		return !string.IsNullOrEmpty(PopupList1.value);
	}

	/// <summary>
	/// Calls the save's StageDifficulty with +1 or -1, then refreshes the label. Nothing happens
	/// before a stage is chosen.
	/// </summary>
	void DifficultyUpDown (SaveData save, bool up)
	{
		string stageName = PopupList1.value;
		if(!string.IsNullOrEmpty(stageName))
		{
			save.StageDifficulty(stageName,up ? 1 : -1);
			UpdateDifficultyUpLevel(save,stageName);
		}
	}

	void UpdateDifficultyUpLevel (SaveData save,string stageName)
	{
		// A level of 2 shows as "Lv2".
		m_SifficultyUpLevel.text = string.Format("Lv{0}",save.StageDifficulty(stageName,-5));
	}
}
