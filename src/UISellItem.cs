/*
 * Sell-quantity popup that shows an item's icon and its name with the owned stock. The add and
 * subtract buttons step the sell amount between 0 and that stock, and the chosen amount goes to
 * the yes or no callback. Set does not reset the amount, so it starts at 0 only because HideWindow
 * clears it when the popup closes.
 */
using UnityEngine;
using System;

public class UISellItem : YesNoPopupModalBase {

	[SerializeField] private UITexture m_Icon;
	[SerializeField] private UILabel[] m_UILabels;
	[SerializeField] private GameObject[] m_AddSubtractButton;
	private ItemData m_Item;
	private int m_MaxAmount;
	private int m_Amount;

	private string Name {
		get { return m_UILabels[0].text; }
		set { m_UILabels[0].text = value; }
	}

	private string Amount {
		get { return m_UILabels[1].text; }
		set { m_UILabels[1].text = value; }
	}

	private string Money {
		get { return m_UILabels[2].text; }
		set { m_UILabels[2].text = value; }
	}

	private GameObject AddButton {
		get { return m_AddSubtractButton[0]; }
	}

	private GameObject SubtractButton {
		get { return m_AddSubtractButton[1]; }
	}

	/// <summary>
	/// The wrappers read m_Amount when the button is pressed, so callers receive the final chosen
	/// amount, not the value at the time of Set.
	/// </summary>
	public void Set(ItemData item, Action<int> onYes, Action<int> onNo) {
		Action yesAction = null;
		Action noAction = null;
		if (onYes != null) {
			yesAction = () => {
				onYes(m_Amount);
			};
		}
		if (onNo != null) {
			noAction = () => {
				onNo(m_Amount);
			};
		}
		base.Set(yesAction, noAction);

		m_Icon.mainTexture = item.IconTexture;

		m_Item = item;
		m_MaxAmount = item.Amount;
		Name = string.Format("{0} X {1}", item.Name, m_MaxAmount);
		UpdateData();

		CountingControlManager manager = Singleton<CountingControlManager>.Instance;
		manager.AddEvent(AddButton, Add);
		manager.AddEvent(SubtractButton, Subtract);
	}

	private void Add() {
		if (m_Amount < m_MaxAmount) {
			++m_Amount;
			UpdateData();
		}
	}

	private void Subtract() {
		if (m_Amount > 0) {
			--m_Amount;
			UpdateData();
		}
	}

	private void UpdateData() {
		Amount = m_Amount.ToString();
		// Total is unit price times amount: a price of 30 with an amount of 4 shows "120".
		Money = (m_Item.Price * m_Amount).ToString();
	}

	/// <summary>
	/// Clears the item and both counters so the next Set starts from an amount of 0 with a fresh
	/// maximum.
	/// </summary>
	protected override void HideWindow() {
		m_Item = null;
		m_Amount = m_MaxAmount = 0;
		Singleton<UIManager>.Instance.HideWindow<UISellItemWindow>();
	}
}
