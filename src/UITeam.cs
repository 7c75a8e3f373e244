/*
 * Team screen that lists saved mercenaries in fixed row slots and hides the employment button when
 * the roster is full. Init can run again to refresh: each row is cleared, then bound to the
 * mercenary at the same index or disabled. Select opens the equipment window for that mercenary.
 * Dismissal asks for confirmation, then removes the mercenary, turns its loyalty into experience,
 * returns its equipment to the save, saves and shows the team window again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITeam : MonoBehaviour {

	[SerializeField] private UIMercenaryField[] m_MercenaryField;
	[SerializeField] private UIButton m_Employment;

	public void Init() {
		List<Mercenary> mercenarys = DataManager.GetSaveData().Mercenarys;
		int count = mercenarys.Count;

		SaveData save = DataManager.GetSaveData();
		m_Employment.gameObject.SetActive(!save.MercenarysIsFull);

		// Mercenaries beyond the number of rows are not shown.
		for (int i = 0, imax = m_MercenaryField.Length; i < imax; i++) {
			m_MercenaryField[i].Clear();
			if (i < count) {
				// A per-iteration local is captured, so each row's callbacks refer to their own
				// mercenary.
				var mercenary = mercenarys[i];
				m_MercenaryField[i].SetData(mercenary, () => {
					Select(mercenary);
				}, () => {
					Dismissal(mercenary);
				});
			} else {
				m_MercenaryField[i].Enable(false);
			}
		}

		// This guard stops a second handler being added when Init runs again on the same content.
		if (m_Employment.onClick.Count == 0) {
			m_Employment.onClick.Add(new EventDelegate(() => {
				Singleton<UIManager>.Instance.ShowWindow<UIEmploymentWindow>(UILayerType.None);
			}));
		}
	}

	public void SetPanelDepth(int depth) {
		for (int i = 0, imax = m_MercenaryField.Length; i < imax; i++) {
			m_MercenaryField[i].SetPanelDepth(depth);
		}
	}

	private void Select(Mercenary mercenary) {
		UIManager uiManager = Singleton<UIManager>.Instance;
		UIEquipmentWindow uiEquipment = UIManager.Window<UIEquipmentWindow>();
		uiEquipment.SetMercenaryAction(() => { return mercenary; });
		uiManager.ShowWindow<UIEquipmentWindow>(UILayerType.None);
	}

	private void Dismissal(Mercenary mercenary) {
		// Mercenaries that are exploring cannot be dismissed.
		if (!mercenary.Explore) {
			YesNoModalViewWindow.ShowPopup(Localization.Get("ConfirmDismissal"), () => {
				SaveData save = DataManager.GetSaveData();

				save.RemoveMercenary(mercenary);
				// The experience gained equals loyalty: a loyalty of 25 adds 25 experience.
				int exp = mercenary.Loyalty;
				save.AddExp(exp);

				for (int i = 0; i < (int)EquipmentType.Count; i++) {
					EquipmentType type = (EquipmentType)i;
					EquipmentData ed = mercenary.GetEquipment(type);
					save.AddItem(ed);
				}
				DataManager.Save();
				TimerManager time = Singleton<TimerManager>.Instance;
				// After 0.1 seconds of real time the team window is shown again so its rows are
				// rebuilt.
				time.AddRealTimeEvent(0.1f, () => {
					Singleton<UIManager>.Instance.GetWindow<UITeamWindow>().Show();
				});
				string result = string.Format("{0}{1}", Localization.Get("GetExp"), exp);
				YesModalViewWindow.ShowPopup(result);
			}, null);
		} else {
			YesModalViewWindow.ShowPopup(Localization.Get("Expedition"));
		}
	}
}
