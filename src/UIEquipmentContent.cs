/*
 * Fills a pooled equipment list entry from an Item and wires its button to one of three actions: a
 * plain callback, a callback that receives the item, or, when GetDropEquipment yields equipment
 * and a mercenary is set, a swap of that equipment onto the mercenary. Handlers are only ever
 * added here, so ReturnToPool must clear them before the entry is reused.
 */
using System;
using UnityEngine;

public class UIEquipmentContent : UIEquipmentBase
{
	[SerializeField] private UIButton m_UIButton;
	[SerializeField] private UIToggle m_UIToggle;

	public bool Select
	{
		get
		{
			return m_UIToggle.value;
		}
		set
		{
			m_UIToggle.value = value;
		}
	}

	/// <summary>
	/// Hiding first sets the toggle to false, so a hidden entry does not stay selected.
	/// </summary>
	public void ShowToggle (bool show)
	{
		if(m_UIToggle == null)
		{
			return;
		}
		if(!show)
		{
			m_UIToggle.Set(false,true);
		}
		m_UIToggle.gameObject.SetActive(show);
	}

	/// <summary>
	/// Clearing onClick first matters because every SetData adds handlers. Without it, a reused
	/// entry would also fire its previous owner's callbacks.
	/// </summary>
	public void ReturnToPool ()
	{
		m_UIButton.onClick.Clear();
		Clear();
		GetPool<UIEquipmentContent>.ReturnToPool(this);
	}

	/// <summary>
	/// A null item still gets the callback attached. The Action&lt;Item&gt; overload attaches
	/// nothing for a null item.
	/// </summary>
	public void SetData (Item data, Action action)
	{
		if(data==null)
		{
			SetEmpty();
		}
		else
		{
			SetData(data);
		}
		if(action!=null)
		{
			m_UIButton.onClick.Add(new EventDelegate(() => {
				action();
			}));
		}
	}

	public void SetData (Item data, Action<Item> action)
	{	
		if(data==null)
		{
			SetEmpty();
		}
		else
		{
			SetData(data);
			if(action != null)
			{
				m_UIButton.onClick.Add(new EventDelegate(() => {
					action(data);
				}));
			}
		}
	}

	/// <summary>
	/// After the base fill, equipment blanks the amount label, and other drops show name and amount
	/// (an item named Herb with Amount 3 reads "Herb X 3"). The swap handler needs both equipment
	/// and a mercenary, and the toggle is hidden in every case.
	/// </summary>
	public override void SetData (Item data, bool hideSkillC = false)
	{
		base.SetData (data, hideSkillC);
		EquipmentData equi = GetDropEquipment;
		if(equi != null)
		{
			SetUILabel(UILabelType.Amount,string.Empty);
		}
		else if(GetDropItem != null)
		{
			SetUILabel(UILabelType.Name,string.Format("{0} X {1}",data.Name,GetDropItem.Amount));
		}
		if(equi != null && GetMercenary != null)
		{
			m_UIButton.onClick.Add(new EventDelegate(() => {
				ReplaceEquipment(data,equi);
			}));
		}
		ShowToggle(false);
	}

	/// <summary>
	/// If the mercenary meets the requirements, the equipment goes on, the item leaves the save,
	/// and whatever SwitchEquipment hands back goes into the save. The save is then written and the
	/// equipment window replaces the bag window. Otherwise a popup is shown and nothing changes.
	/// </summary>
	void ReplaceEquipment (Item data,EquipmentData equi)
	{
		if(Mercenary.CheckRequire(GetMercenary,equi))
		{
			SaveData save = DataManager.GetSaveData();
			EquipmentData removeEquipment = GetMercenary.SwitchEquipment(equi.Type,equi);
			save.RemoveItem(data);
			if(removeEquipment != null)
			{
				save.AddItem(removeEquipment);
			}
			DataManager.Save();
			UIManager uiman = UIManager.Instance;
			uiman.GetWindow<UIEquipmentWindow>().Show();
			uiman.HideWindow<UIBagWindow>();
		}
		else
		{
			YesModalViewWindow.ShowPopup(Localization.Get("Unequipped"));
		}
	}
}
