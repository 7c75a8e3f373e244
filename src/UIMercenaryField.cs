/*
 * Displays one mercenary row: an avatar, four text labels, a point indicator, and select and
 * dismiss buttons whose click handlers come from the caller. SetData adds click delegates without
 * replacing earlier ones, so a reused row needs Clear first. Clear also re-enables everything that
 * Enable(false) hid for an empty slot. Labels are looked up by the StringType ordinal, so the enum
 * order must match the order of the serialized label array.
 */
using UnityEngine;
using System;

public class UIMercenaryField : MonoBehaviour {
	
	[SerializeField] private UIPanel m_UIAvatarPanel;
	[SerializeField] private UITexture m_UIAvatar;
	[SerializeField] private GameObject m_PointSfx;

	/// <summary>
	/// Each value is used as an index into m_UILabel, so reordering these entries changes which
	/// label shows which text.
	/// </summary>
	enum StringType {
		Name,
		Loyalty,
		Exp,
		ContractTime,
	}

	/// <summary>
	/// Index 0 is the select button and index 1 is the dismiss button, as the two properties below
	/// read them.
	/// </summary>
	[SerializeField] private UILabel[] m_UILabel = new UILabel[4];
	[SerializeField] private UIButton[] m_UIButton = new UIButton[2];
	private UIButton SelectButton { get { return m_UIButton[0]; } }
	private UIButton DismissButton { get { return m_UIButton[1]; } }


	/// <summary>
	/// Does nothing when the index is past the array end or the label slot is unassigned. The color
	/// is set on every call, so a label that was red turns white again when red is false.
	/// </summary>
	private void SetString(StringType type, string value, bool red = false) {
		int i = (int)type;
		if (m_UILabel.Length > i && m_UILabel[i] != null) {
			m_UILabel[i].text = value;
			if (red) {
				m_UILabel[i].color = Color.red;
			} else {
				m_UILabel[i].color = Color.white;
			}
		}
	}

	public void SetPanelDepth(int depth) {
		m_UIAvatarPanel.depth = depth;
	}

	public void SetData(Mercenary mercenary, Action onSelect, Action onDismiss) {
		// The avatar texture is assigned only when a transform conversion exists for the image
		// name; otherwise the avatar keeps its previous texture.
		TransformConversion tc = DataManager.GetPaperDoll().GetTransformConversion(mercenary.ImageName);
		if (tc != null) {
			tc.ApplyConversion(m_UIAvatar.transform, 1.8f);
			m_UIAvatar.mainTexture = mercenary.ImageTexture;
		}
		string result = string.Empty;
		result = string.Format("{0} Lv{1}", mercenary.Name, mercenary.Level);
		SetString(StringType.Name, result);
		result = string.Format("{0}:{1}", Localization.Get("Loyalty"), mercenary.Loyalty);
		SetString(StringType.Loyalty, result);
		result = string.Format("{0}:{1}/{2}", Localization.Get("Exp"), mercenary.Exp, mercenary.MaxExp);
		SetString(StringType.Exp, result);
		DateTime time = mercenary.ContractTime;
		result = string.Format("{0}:", Localization.Get("ContractTime"));
		// TimeData.TimeZero means the contract has no end and is shown as indefinite. Other times
		// are printed without zero padding: month 3, day 5, hour 9, minute 7 and second 3 print as
		// "/3/5 9:7:3" after the year.
		if (time == TimeData.TimeZero) {
			result += Localization.Get("Indefinite");
		} else {
			result += string.Format("{0}/{1}/{2} {3}:{4}:{5}", time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
		}
		// The contract label turns red when mercenary.Maturity is true.
		SetString(StringType.ContractTime, result, mercenary.Maturity);
		m_PointSfx.SetActive(mercenary.Point > 0 ? true : false);
		
		// Handlers are appended, so a second SetData without Clear makes one click fire both the
		// old and the new callback.
		if (onSelect != null) {
			SelectButton.onClick.Add(new EventDelegate(() => {
				onSelect();
			}));
		}
		if (onDismiss != null) {
			DismissButton.onClick.Add(new EventDelegate(() => {
				onDismiss();
			}));
		}
	}

	/// <summary>
	/// SelectButton stays visible even when the row is disabled.
	/// </summary>
	public void Enable(bool enable) {
		for (int i = 0, max = m_UILabel.Length; i < max; i++) {
			m_UILabel[i].gameObject.SetActive(enable);
		}
		DismissButton.gameObject.SetActive(enable);
		m_UIAvatar.enabled = enable;
		// Enable(true) switches the point indicator on whatever the mercenary's points are;
		// SetData sets it again from mercenary.Point, so SetData must come after Clear.
		m_PointSfx.SetActive(enable);
	}

	/// <summary>
	/// Removes every click handler from both buttons and re-enables the whole row, ready for a
	/// fresh SetData.
	/// </summary>
	public void Clear() {
		SelectButton.onClick.Clear();
		DismissButton.onClick.Clear();
		Enable(true);
	}
}
