/*
 * Bag list used as a picker: SetData sets the callback handed to each shown cell and the filter
 * that chooses an item or an equipment list from the save.
 */
using System;
using System.Collections.Generic;

public class UIItemBag : Bag
{
    private Action<Item> m_Action;
    private UseItemType m_UseItemType;
    public void SetData(Action<Item> action, UseItemType useItemType)
    {
        m_Action = action;
        m_UseItemType = useItemType;
        bool useEquip = useItemType.m_UseType == UseType.Equipment;
        // The category popup is visible only when equipment is listed.
        PopupList.gameObject.SetActive(useEquip);
    }

    protected override ViceSelectType[] PopupContentVir
    {
        get
        {
            return new[]
            {
                ViceSelectType.All,
                ViceSelectType.NearWeapon,
                ViceSelectType.FarWeapon,
                ViceSelectType.MagWeapon,
                ViceSelectType.SameSkill
            };
        }
    }

    /// <summary>
    /// Returns null for any use type other than Item or Equipment. Equipment lists follow the
    /// current ViceSelect filter and leave out the excluded item.
    /// </summary>
    protected override List<Item> GetItemList
    {
        get
        {
            List<Item> items = null;
            var save = DataManager.GetSaveData();
            if (m_UseItemType.m_UseType == UseType.Item)
            {
                items = save.GetItemList(m_UseItemType.m_ItemType);
            }
            else if (m_UseItemType.m_UseType == UseType.Equipment)
            {
                items = save.GetEquipmentList(m_UseItemType.m_EquipmentType, ViceSelect, m_UseItemType.m_ExcludeItem);
            }

            return items;
        }
    }
    
    protected override void onClick()
    {
        Singleton<UIManager>.Instance.HideWindow<UIItemBagWindow>();
    }

    protected override void SetContentData(UIEquipmentContent content, Item item)
    {
        content.SetData(item, m_Action);
    }

    /// <summary>
    /// The default true also drops the callback, so a fresh SetData is needed before the next show.
    /// </summary>
    public override void OnHide(bool ResetPopupList = true)
    {
        base.OnHide(ResetPopupList);

        if (ResetPopupList)
        {
            m_Action = null;
        }
    }
}
