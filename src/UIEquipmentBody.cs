/*
 * One equipment slot on the mercenary screen. It shows its item through the base class and routes
 * its buttons to replacing, strengthening or fusing the equipped item. Replacing opens the bag for
 * this slot's m_EquipmentType even when the slot is empty. Strengthening and fusion need an
 * equipped item and their unlock, and they pass a callback that shows the equipment window again.
 */
using UnityEngine;


public class UIEquipmentBody : UIEquipmentBase
{
	[SerializeField]
	UIButton[] m_UIButton;

	[SerializeField]
	EquipmentType m_EquipmentType;

	public override void SetData( Item data, bool hideSkillC = false )
	{
		base.SetData( data, hideSkillC );

		for( int i = 0, iMax = m_UIButton.Length; i < iMax; i++ )
		{
			// Button index i is cast to UIEquipmentType, so the button order must follow that
			// enum.
			var type = (UIEquipmentType)i;

			var uibutton = m_UIButton[i];

			// Handlers are added only to buttons that have none, so repeated SetData calls do not
			// duplicate them.
			if( uibutton != null && uibutton.onClick.Count == 0 )
			{
				uibutton.onClick.Add( new EventDelegate( delegate { Action( type ); } ) );
			}
		}
	}

	void Action( UIEquipmentType uiEquipmentType )
	{
		var mercenary = GetMercenary;
        
        // A mercenary who is exploring cannot change equipment; a popup explains instead.
        if( mercenary.Explore )
        {
            YesModalViewWindow.ShowPopup( Localization.Get( "Expedition", true ) );
            return;
        }
		
		var data = GetDropEquipment;

		var uimanager = Singleton<UIManager>.Instance;

		var saveData = DataManager.GetSaveData();

		if( uiEquipmentType == UIEquipmentType.Replace )
		{
			var uibagwindow = UIManager.Window<UIBagWindow>();

			uibagwindow.SetData( mercenary, m_EquipmentType );

			uimanager.ShowWindow<UIBagWindow>( UILayerType.Top );
		}
		else
		{
			// Strengthen and fusion both require an equipped, non-empty item.
			if( data == null || data.IsNull )
			{
				YesModalViewWindow.ShowPopup( Localization.Get( "NotEquipped", true ) );
			}
			else if( uiEquipmentType == UIEquipmentType.Strengthen )
			{
				if( saveData.GetUnlock( SaveData.UnlockType.Strengthen ) )
				{
					var strengthenWindow = UIManager.Window<UIStrengthenWindow>();
				
					strengthenWindow.SetData( data, () => { uimanager.GetWindow<UIEquipmentWindow>().Show(); } );

					uimanager.ShowWindow<UIStrengthenWindow>( UILayerType.Top );
				}
				else
				{
					YesModalViewWindow.ShowPopup( LocalizationUtils.Format( "UnlockNeed", SaveData.m_UnlockStrengthenAndMercenary2 ) );
				}
			}
			else if( uiEquipmentType == UIEquipmentType.Fusion )
			{
				if( saveData.GetUnlock( SaveData.UnlockType.Fusion ) )
				{
					var fusionWindow = UIManager.Window<UIFusionWindow>();
				
					fusionWindow.SetData( data, () => { uimanager.GetWindow<UIEquipmentWindow>().Show(); }, mercenary );

					uimanager.ShowWindow<UIFusionWindow>( UILayerType.Top );
				}
				else
				{
					YesModalViewWindow.ShowPopup( LocalizationUtils.Format( "UnlockNeed", SaveData.m_UnlockFusion ) );
				}
			}
		}
	}
}
