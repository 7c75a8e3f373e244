/*
 * Settings panel that binds two volume sliders, a return-prompt toggle, a language popup and a
 * guide button to the saved SettingData. Every change is written back through DataManager.Save.
 * Init must run before anything else; it fills the popup with localized language names in
 * LanguageType order, so a popup index and a LanguageType index name the same language. Volume
 * changes reach AudioManager at once. Turning the return prompt on or off schedules or clears
 * local notifications for set-off logs.
 */
using UnityEngine;

public class UISetting : MonoBehaviour {

	[SerializeField] private UISlider[] m_UISlider;
	private UISlider Bgm { get { return m_UISlider[0]; } }
	private UISlider Sound { get { return m_UISlider[1]; } }
	[SerializeField] private UIToggle m_ReturnPrompt;
	[SerializeField] private UILabel m_LanguageLabel;
	[SerializeField] private UIPopupList m_LanguagePopup;
	[SerializeField]
	private UIButton m_Guide;

	private LanguageDataObject m_LanguageData;
	private SettingData m_Setting;

	public void Init() {
		m_Guide.onClick.Add(new EventDelegate(() => {
			Singleton<UIManager>.Instance.ShowWindow<UIGuideWindow>(UILayerType.None);
		}));
		m_LanguageData = DataManager.GetLanguageData();
		m_Setting = DataManager.GetSaveData().GetSetting;

		PopupAddItem();
		// onChange is attached only after the initial value is set, so showing the saved language
		// does not trigger ChangeLanguage.
		string languageType = m_Setting.Language;
		string language = Localization.Get(languageType);
		m_LanguagePopup.value = language;
		m_LanguageLabel.text = language;
		m_LanguagePopup.onChange.Add(new EventDelegate(ChangeLanguage));

		AudioManager am = Singleton<AudioManager>.Instance;
		// The saved sound volume is pushed to AudioManager before the sliders read their starting
		// values back from it. The background volume is read as AudioManager already holds it.
		am.SetCategoryVolumes(AudioManager.CategoryType.Sound, m_Setting.Sound);
		// Volume is committed only when a drag ends, not on every step of the drag.
		Bgm.onDragFinished = new UIProgressBar.OnDragFinished(() => {
			ChangeAudio(AudioManager.CategoryType.Background, Bgm.value);
		});
		Sound.onDragFinished = new UIProgressBar.OnDragFinished(() => {
			ChangeAudio(AudioManager.CategoryType.Sound, Sound.value);
		});
		Bgm.value = am.CategoryVolumes(AudioManager.CategoryType.Background);
		Sound.value = am.CategoryVolumes(AudioManager.CategoryType.Sound);

		// The listener is attached before the saved value is assigned. If that assignment raises
		// onChange, ChangeReturnPrompt finds no difference and returns without saving.
		m_ReturnPrompt.onChange.Add(new EventDelegate(ChangeReturnPrompt));
		m_ReturnPrompt.value = m_Setting.ReturnPrompt;
	}

	/// <summary>
	/// Appends the names in LanguageType order, localized in the current language; callers clear
	/// the popup first when rebuilding it.
	/// </summary>
	private void PopupAddItem() {
		for (int i = 0, max = m_LanguageData.LanguageType.Count; i < max; i++) {
			string type = m_LanguageData.LanguageType[i];
			m_LanguagePopup.AddItem(Localization.Get(type));
		}
	}

	/// <summary>
	/// Returns the position of the current popup text in the item list, or -1 if that text is not
	/// among the items.
	/// </summary>
	private int UseIndex() {
		string languageName = m_LanguagePopup.value;
		return m_LanguagePopup.items.IndexOf(languageName);
	}

	private void ChangeLanguage() {
		int useIndex = UseIndex();
		string language = Localization.language;
		string languageType = m_LanguageData.LanguageType[useIndex];

		// Picking the language already in use does nothing.
		if (languageType == language) {
			return;
		}
		// After the setting changes, the names are rebuilt in the new language. The same index is
		// selected again because the order does not change. The menu window is then refreshed.
		m_Setting.ChangeLanguage(languageType);
		m_LanguagePopup.Clear();
		PopupAddItem();
		string lang = m_LanguagePopup.items[useIndex];
		m_LanguagePopup.value = lang;
		m_LanguageLabel.text = lang;
		UIManager.Window<UIMenuWindow>().UpdateData(null);
		Save();
	}

	private void ChangeAudio(AudioManager.CategoryType type, float value) {
		AudioManager am = Singleton<AudioManager>.Instance;
		if (type == AudioManager.CategoryType.Background) {
			m_Setting.Bgm = value;
		} else if (type == AudioManager.CategoryType.Sound) {
			m_Setting.Sound = value;
		}
		// The setting stores the real value, including 0, but AudioManager receives 0.001f instead
		// of zero.
		if (value == 0) {
			value = 0.001f;
		}
		am.SetCategoryVolumes(type, value);
		// The sound slider also sets the UI category volume.
		if (type == AudioManager.CategoryType.Sound) {
			am.SetCategoryVolumes(AudioManager.CategoryType.UI, value);
		}

		Save();
	}

	private void ChangeReturnPrompt() {
		bool value = m_ReturnPrompt.value;
		bool changed = !(m_Setting.ReturnPrompt == value);

		if (!changed) {
			return;
		}
		m_Setting.ReturnPrompt = value;
		SaveData saveData = DataManager.GetSaveData();
		SetOffLog[] logs = saveData.GetSetOffLog;
		// When turned on, a notification is sent for each non-null, non-empty log whose last
		// record time is still in the future. When turned off, every local notification is
		// cleared.
		if (value) {
			for (int i = 0, max = logs.Length; i < max; i++) {
				var log = logs[i];
				if (log != null && !log.IsNull) {
					if (log.GetLogRecords.LastTime > System.DateTime.Now) {
						SettingData.SendNotification(log);
					}
				}
			}
		} else {
			LocalNotification.ClearNotifications();
		}
		Save();
	}

	private void Save() {
		DataManager.Save();
	}
}
