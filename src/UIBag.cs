using System.Collections.Generic;

/// <summary>
/// Equipment picker of UIBagWindow: lists the bag's equipment of one slot type for a mercenary.
/// Each row is bound to the mercenary, so a click on it equips the piece (UIEquipmentContent's
/// ReplaceEquipment), which also closes this window.
/// </summary>
public class UIBag : Bag
{
    private Mercenary m_Mercenary;
    private EquipmentType m_Type;

    /// <summary>
    /// Lists the pieces of this type from the start of the list, with no filter.
    /// </summary>
    public void SetData(Mercenary mercenary, EquipmentType type)
    {
        m_Mercenary = mercenary;
        m_Type = type;
        Init();
    }

    /// <summary>
    /// Every piece of the slot type is listed, so there is no filter dropdown.
    /// </summary>
    protected override ViceSelectType[] PopupContentVir
    {
        get
        { return null; }
    }

    protected override List<Item> GetItemList
    {
        get
        {
            SaveData save = DataManager.GetSaveData();
            if (save == null)
            {
                return null;
            }
            return save.GetEquipmentList(m_Type, ViceSelect, null);
        }
    }

    protected override void onClick()
    {
        Singleton<UIManager>.Instance.HideWindow<UIBagWindow>();
    }

    protected override void SetContentData(UIEquipmentContent content, Item item)
    {
        // Only equipment is listed; binding the mercenary is what adds the equip click.
        content.SetData((EquipmentData)item, m_Mercenary);
    }

    /// <summary>
    /// The mercenary is dropped with the rows, so a later show must come with SetData.
    /// </summary>
    public override void OnHide(bool ResetPopupList = true)
    {
        base.OnHide(ResetPopupList);
        m_Mercenary = null;
    }
}
