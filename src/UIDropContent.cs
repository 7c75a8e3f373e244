/*
 * Shows one dropped item or equipment entry with a selection toggle. The base class fills the
 * labels first. Then the item's type decides whether the toggle is visible and whether it starts
 * ticked.
 */
using UnityEngine;

public class UIDropContent : UIEquipmentBase
{
	[SerializeField]
	UIToggle m_UIToggle;
	public void ReturnToPool()
	{
		// Clearing first drops the item and mercenary references, so the pooled instance holds
		// neither.
		Clear();

		GetPool<UIDropContent>.ReturnToPool( this );
	}

	public bool Select
	{
		get
		{
			return m_UIToggle.value;
		}
	}

	public override void SetData( Item data, bool hideSkillC = false )
	{
		base.SetData( data, hideSkillC );

		bool isEquipmentActive = true;
		bool select = false;

		if( GetDropItem != null )
		{
			// The base class fills the name label only for equipment, so plain items get their
			// name here.
			SetUILabel( UILabelType.Name, data.Name );

			var item = GetDropItem;

			var type = item.Type;

			switch( type )
			{
			case ItemType.Sell:
				{
					// Sell items hide the toggle entirely; Fusion and Strengthen items start
					// ticked.
					isEquipmentActive = false;
				}
				break;

			case ItemType.Fusion:
			case ItemType.Strengthen:
				{
					select = true;
				}
				break;
			}
		}
		
		m_UIToggle.gameObject.SetActive( isEquipmentActive );

		m_UIToggle.value = select;
	}

	public void OnSelected()
	{
		Item item = GetItem;

		if( item == null )
			return;

		bool select = false;

		// Equipment is always selectable; items are selectable unless their type is Sell.
		if( item.GetDropType == DropType.Item )
		{
			if( GetDropItem.Type != ItemType.Sell )
			{
				select = true;
			}
		}
		else
		{
			select = true;
		}

		m_UIToggle.value = select;
	}

	public void OnCancel()
	{
		Item item = GetItem;

		if( item == null )
			return;

		m_UIToggle.value = false;
	}
}
