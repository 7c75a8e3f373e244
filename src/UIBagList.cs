/*
 * Drives the bag list screen. Four main tabs (weapon, armor, accessory, item) and a row of
 * sub-filter buttons set m_UseItemType and ViceSelect, which the GetItemList override reads to
 * choose a save-data list. Tapping an entry stores it and pins a popup of strengthen, fusion and
 * sell actions onto it. Init wires every button once, and Relist rebuilds the screen after any
 * change by hiding and re-showing it. A batch-sale toggle makes entry taps mark entries and keep a
 * price total instead, so they can be sold together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 背包清單
/// </summary>
public class UIBagList : Bag
{
    /// <summary>
    /// Main tabs. Each member's numeric value is its button's index in m_ButtonMain, because Init
    /// and ShowMainButton pair them by position.
    /// </summary>
    private enum SelectType
    { Weapon, Armor, Accessory, Item, Count }

    [SerializeField]
    private UIButton[] m_ButtonMain = new UIButton[(int)SelectType.Count];
    /// <summary>
    /// Indexed by ViceSelectType value: Init casts each index to ViceSelectType, and
    /// ButtonViceMoveOut looks buttons up by (int)type, so the array order must follow that enum.
    /// </summary>
    [SerializeField]
    private UIButton[] m_ButtonVice = new UIButton[(int)ViceSelectType.Count];

    /// <summary>
    /// Popup actions. Each value is the index of its button in m_ButtonPopup.
    /// </summary>
    private enum PopupType
    { Strengthen, Fusion, Sold, Count }

    /// <summary>
    /// Holds only the sub-filter buttons that the current tab offers. ButtonViceMoveOut moves
    /// buttons into and out of it.
    /// </summary>
    [SerializeField]
    private UIGrid m_ButtonViceGrid;
    
    /// <summary>
    /// Looked up in Init among the popup sprite's children rather than set in the inspector.
    /// </summary>
    private UIGrid m_ButtonPopupGrid;
    [SerializeField]
    private UIButton[] m_ButtonPopup = new UIButton[(int)PopupType.Count];
    [SerializeField]
    private Transform m_ButtonPopupTra;
    [SerializeField]
    private UISprite m_ButtonPopupSprite;
    /// <summary>
    /// Popup background height with all three actions showing, read in Init. OnlySell shrinks the
    /// popup to a third of this value.
    /// </summary>
    private int m_ButtonPopupOriHeight;

    [SerializeField]
    private UIToggle m_BatchSaleToggle;
    [SerializeField]
    private UIButton m_BatchSaleButton;
    [SerializeField]
    private UILabel m_BatchSaleMoney;

    /// <summary>
    /// Current main tab. It starts at the enum default, Weapon, which matches the m_UseItemType set
    /// up in Init.
    /// </summary>
    private SelectType m_Select;

    /// <summary>
    /// 全部副選單
    /// </summary>
    private ViceSelectType[] m_SelectAll = new ViceSelectType[] {
        ViceSelectType.All,
        ViceSelectType.NearWeapon,
        ViceSelectType.FarWeapon,
        ViceSelectType.MagWeapon,
        ViceSelectType.SkillA,
        ViceSelectType.SkillB,
    };

    /// <summary>
    /// 只有技能
    /// </summary>
    private ViceSelectType[] m_SelectOnlySkill = new ViceSelectType[] {
        ViceSelectType.All,
        ViceSelectType.SkillA,
        ViceSelectType.SkillB,
    };

    /// <summary>
    /// Off-screen offset used to park hidden buttons and the popup instead of deactivating them.
    /// </summary>
    private readonly Vector2 m_Remove = new Vector2(2000, 0f);

    /// <summary>
    /// 被選擇的物品
    /// </summary>
    private Item m_SelectItem;

    /// <summary>
    /// Cached transform. Buttons removed from a grid are reparented here so the grid no longer lays
    /// them out.
    /// </summary>
    private Transform m_Transform;

    /// <summary>
    /// 使用裝備/物品
    /// </summary>
    private UseItemType m_UseItemType;

    public override void SetDepth(int value)
    {
        // The list takes a depth one above the value passed in. The popup's own panel is then set
        // to the Top layer depth so it draws over the list.
        base.SetDepth(value + 1);

        UIPanel panel = m_ButtonPopupTra.GetComponent<UIPanel>();
        panel.depth = UIWindowController.LayerToDepth(UILayerType.Top);
    }

    public override void Init()
    {
        m_Transform = transform;
        // Starts hidden until a show call activates it.
        gameObject.SetActive(false);

        // Scrolling the list parks the popup, so it does not stay over an entry that has moved.
        GetGridScrollView.onDragStarted =
            () =>
            { ButtonPopupMove(null); };

        // Read here, before any OnlySell call, so it records the full three-button height.
        m_ButtonPopupOriHeight = m_ButtonPopupSprite.height;
        // The view was just made inactive above, so the search must include inactive objects.
        m_ButtonPopupGrid = m_ButtonPopupSprite.GetComponentInChildren<UIGrid>(true);

        for (int i = 0; i < (int)SelectType.Count; i++)
        {
            // A fresh local is made on each pass for the closure to capture. Capturing i would
            // leave every button using its final value, Count.
            SelectType type = (SelectType)i;
            m_ButtonMain[i].onClick.Add(new EventDelegate(
                () =>
                { ButtonMainAction(type); }));
            m_ButtonMain[i].hover = Color.gray;
        }

        for (int i = 0, max = m_ButtonVice.Length; i < max; i++)
        {
            ViceSelectType type = (ViceSelectType)i;
            m_ButtonVice[i].onClick.Add(new EventDelegate(
                () =>
                { ButtonViceAction(type); }));
            m_ButtonVice[i].hover = Color.gray;
        }

        for (int i = 0; i < (int)PopupType.Count; i++)
        {
            PopupType type = (PopupType)i;
            m_ButtonPopup[i].onClick.Add(new EventDelegate(
                () =>
                { ButtonPopupAction(type); }));
        }

        // Matches m_Select's default Weapon tab, so the first list shows weapons.
        m_UseItemType.m_UseType = UseType.Equipment;
        m_UseItemType.m_EquipmentType = EquipmentType.Weapon;

        ViceSelect = ViceSelectType.All;

        m_BatchSaleToggle.onChange.Add(new EventDelegate(BatchSale));
        m_BatchSaleButton.onClick.Add(new EventDelegate(BatchSaleButton));
    }

    /// <summary>
    /// Gives the base class no sub-filter set for the popup content.
    /// </summary>
    protected override ViceSelectType[] PopupContentVir
    {
        get
        { return null; }
    }

    public void OnShow()
    {
        // Runs the base Bag initialisation on every show, including each Relist. It then repaints
        // both button rows from the stored selections.
        base.Init();

        ShowMainButton(m_Select);
        ShowViceButton(ViceSelect);
    }

    /// <summary>
    /// 主選單Button
    /// </summary>
    /// <param name="type"></param>
    private void ButtonMainAction(SelectType type)
    {
        // Clicking the active tab again is ignored, so the sub-filter is not reset to All.
        if (m_Select == type)
        {
            return;
        }

        bool batchAction = true;
        // Weapon offers every sub-filter and all three popup actions. Armor offers skill filters
        // only. Accessory offers skill filters and selling only. Item offers no sub-filters and
        // selling only.
        if (type == SelectType.Weapon)
        {
            m_UseItemType.m_UseType = UseType.Equipment;
            m_UseItemType.m_EquipmentType = EquipmentType.Weapon;
            OnlySell(false);
            ButtonViceMoveOut(m_SelectAll);
        }
        else if (type == SelectType.Armor)
        {
            m_UseItemType.m_UseType = UseType.Equipment;
            m_UseItemType.m_EquipmentType = EquipmentType.Armor;
            OnlySell(false);
            ButtonViceMoveOut(m_SelectOnlySkill);
        }
        else if (type == SelectType.Accessory)
        {
            m_UseItemType.m_UseType = UseType.Equipment;
            m_UseItemType.m_EquipmentType = EquipmentType.Accessory;
            OnlySell(true);
            ButtonViceMoveOut(m_SelectOnlySkill);
        }
        else if (type == SelectType.Item)
        {
            m_UseItemType.m_UseType = UseType.Item;
            m_UseItemType.m_ItemType = ItemType.All;
            OnlySell(true);
            ButtonViceMoveOut(null);
            // Only the Item tab hides the batch-sale toggle.
            batchAction = false;
        }

        ShowMainButton(type);
        m_Select = type;
        // Every tab change resets the sub-filter to All, since the new tab may not offer the
        // previous one.
        ViceSelect = ViceSelectType.All;

        m_BatchSaleToggle.gameObject.SetActive(batchAction);
        Relist(true);
    }

    /// <summary>
    /// 副選單Button
    /// </summary>
    /// <param name="type"></param>
    private void ButtonViceAction(ViceSelectType type)
    {
        if (ViceSelect == type)
        {
            return;
        }

        ViceSelect = type;
        ShowViceButton(type);
        // Sub-filter changes relist with false, which OnHide passes on to the base as
        // ResetPopupList. Tab changes pass true.
        Relist(false);
    }

    /// <summary>
    /// Popup選單
    /// </summary>
    /// <param name="type"></param>
    private void ButtonPopupAction(PopupType type)
    {
        // Nothing happens until an entry has been picked. m_SelectItem is set by a tap outside
        // batch mode and cleared by OnHide.
        if (m_SelectItem == null)
        {
            return;
        }

        UIManager ui = Singleton<UIManager>.Instance;
        SaveData save = DataManager.GetSaveData();
        // data stays null for non-equipment entries. It is only handed to the strengthen and
        // fusion windows, whose buttons OnlySell removes on the Accessory and Item tabs.
        EquipmentData data = null;
        if (m_SelectItem.GetDropType == DropType.Equipment)
        {
            data = (EquipmentData)m_SelectItem;
        }

        if (type == PopupType.Strengthen)
        {
            // Each of the strengthen and fusion actions checks an unlock flag in the save. When
            // the action is locked, a popup shows the unlock requirement; when it is open, the
            // window is given a callback that relists once it reports back.
            if (save.GetUnlock(SaveData.UnlockType.Strengthen))
            {
                UIStrengthenWindow window = UIManager.Window<UIStrengthenWindow>();
                window.SetData(data, () => { Relist(true); });
                ui.ShowWindow<UIStrengthenWindow>(UILayerType.Top);
            }
            else
            {
                YesModalViewWindow.ShowPopup(LocalizationUtils.
                    Format("UnlockNeed", SaveData.m_UnlockStrengthenAndMercenary2));
            }
        }
        else if (type == PopupType.Fusion)
        {
            if (save.GetUnlock(SaveData.UnlockType.Fusion))
            {
                UIFusionWindow window = UIManager.Window<UIFusionWindow>();
                window.SetData(data, () => { Relist(true); }, null);
                ui.ShowWindow<UIFusionWindow>(UILayerType.Top);
            }
            else
            {
                YesModalViewWindow.ShowPopup(LocalizationUtils.
                    Format("UnlockNeed", SaveData.m_UnlockFusion));
            }
        }
        else if (type == PopupType.Sold)
        {
            // Equipment is sold whole after a yes/no confirmation. Other items go through a
            // quantity window.
            if (m_SelectItem.GetDropType == DropType.Equipment)
            {
                YesNoModalViewWindow.ShowPopup(Localization.Get("ConfirmSale"),
                    () =>
                    {
                        // The item is removed first, then its Price is paid and the save is
                        // written, and the list is rebuilt last.
                        save.RemoveItem(m_SelectItem);
                        save.AddMoney(m_SelectItem.Price);
                        DataManager.Save();
                        Relist(true);
                    }, null);
            }
            else
            {
                ItemData item = (ItemData)m_SelectItem;
                UISellItemWindow.ShowPopup(item,
                    (amount) =>
                    {
                        // 要賣
                        if (amount > 0)
                        {
                            // 扣除道具數量
                            item.Amount -= amount;
                            // Example: holding 5 and selling 2 leaves 3, so the stored stack is
                            // updated; selling all 5 leaves 0, so the item is removed. In both
                            // cases the payout is Price × amount, and an amount of 0 or less
                            // changes nothing.
                            if (item.Amount == 0)
                            {
                                save.RemoveItem(item);
                            }
                            else
                            {
                                save.UpdateItemSave(item);
                            }
                            save.AddMoney(item.Price * amount);
                            DataManager.Save();
                            Relist(true);
                        }
                    }, null);
            }
        }

        // Recorded for every action once an entry is selected, whether or not that action went
        // ahead.
        m_UseItemType.m_ExcludeItem = m_SelectItem;
    }

    /// <summary>
    /// Highlights the active tab by leaving it Normal and putting every other tab into Hover, which
    /// Init tinted gray.
    /// </summary>
    private void ShowMainButton(SelectType type)
    {
        for (int i = 0, max = m_ButtonMain.Length; i < max; i++)
        {
            UIButton but = m_ButtonMain[i];
            if (i == (int)type)
            {
                but.state = UIButtonColor.State.Normal;
            }
            else
            {
                but.state = UIButtonColor.State.Hover;
            }
        }
    }

    /// <summary>
    /// Same scheme as the main tabs, with each button matched to its enum value by array index.
    /// </summary>
    private void ShowViceButton(ViceSelectType type)
    {
        for (int i = 0, max = m_ButtonVice.Length; i < max; i++)
        {
            UIButton but = m_ButtonVice[i];
            if (i == (int)type)
            {
                but.state = UIButtonColor.State.Normal;
            }
            else
            {
                but.state = UIButtonColor.State.Hover;
            }
        }
    }

    /// <summary>
    /// 批量出售
    /// </summary>
    private void BatchSale()
    {
        bool select = m_BatchSaleToggle.value;
        // Shows or hides the checkbox on each entry. The running total is reset to 0, and the sell
        // button appears only while the toggle is on.
        ContentsForLoop((content) =>
        {
            content.ShowToggle(select);
        });
        m_BatchSaleMoney.text = 0.ToString();
        m_BatchSaleButton.gameObject.SetActive(select);
    }

    /// <summary>
    /// 批量出售按鈕
    /// </summary>
    private void BatchSaleButton()
    {
        SaveData save = DataManager.GetSaveData();
        int price = 0;
        int count = 0;

        // Adds up the Price of every checked entry and removes each one from the save as it goes.
        // Example: two checked entries at 100 and 250 give 350. Money is added and the save
        // written only if at least one entry was checked.
        ContentsForLoop((content) =>
        {
            if (content.Select)
            {
                EquipmentData data = content.GetDropEquipment;
                price += data.Price;
                save.RemoveItem(data);

                count++;
            }
        });

        if (count != 0)
        {
            save.AddMoney(price);
            DataManager.Save();
            Relist(true);
        }
    }

    protected override List<Item> GetItemList
    {
        get
        {
            List<Item> list = null;
            SaveData saveData = DataManager.GetSaveData();

            // Items are listed by item type. Equipment is listed by equipment type plus the
            // current sub-filter. Any other use type returns null.
            if (m_UseItemType.m_UseType == UseType.Item)
            {
                list = saveData.GetItemList(m_UseItemType.m_ItemType);
            }
            else if (m_UseItemType.m_UseType == UseType.Equipment)
            {
                list = saveData.GetEquipmentList(m_UseItemType.m_EquipmentType,
                    ViceSelect, null);
            }
            return list;
        }
    }

    protected override void onClick()
    {

    }

    protected override void SetContentData(UIEquipmentContent content, Item item)
    {
        // In batch mode a tap flips the entry's checkbox. Otherwise it stores the item and moves
        // the popup onto the entry.
        content.SetData(item, (data) =>
        {
            bool select = m_BatchSaleToggle.value;
            if (select)
            {
                content.Select = !content.Select;
                // The total is recomputed over all entries rather than adjusted, so it always
                // matches the checkboxes that are currently ticked.
                int price = 0;
                ContentsForLoop((cont) =>
                {
                    if (cont.Select)
                    {
                        price += cont.GetDropEquipment.Price;
                    }
                });

                m_BatchSaleMoney.text = price.ToString();
            }
            else
            {
                m_SelectItem = data;
                ButtonPopupMove(content.transform);
            }
        });
    }

    /// <summary>
    /// 是否只有賣 不能動 影響 ButtonPopupGrid 
    /// </summary>
    /// <param name="set"></param>
    private void OnlySell(bool set)
    {
        // 設置只有賣
        if (set)
        {
            // Sell-only height is the full height divided by 3 (PopupType.Count) using integer
            // division, for example 180 becomes 60. The equality check turns a repeat call into a
            // no-op and skips the reparenting below.
            int height = m_ButtonPopupOriHeight / (int)PopupType.Count;
            if (m_ButtonPopupSprite.height == height)
            {
                return;
            }
            m_ButtonPopupSprite.height = height;

            for (int i = 0; i < (int)PopupType.Count; i++)
            {
                PopupType type = (PopupType)i;
                if (type != PopupType.Sold)
                {
                    // Strengthen and fusion are parked under this view, off screen and inactive,
                    // which leaves only Sold in the grid.
                    Transform tra = m_ButtonPopup[i].transform;
                    tra.parent = m_Transform;
                    tra.localPosition = m_Remove;
                    tra.gameObject.SetActive(false);
                }
            }
            m_ButtonPopupGrid.Reposition();
        }
        else
        {
            int height = m_ButtonPopupOriHeight;
            if (m_ButtonPopupSprite.height == height)
            {
                return;
            }
            m_ButtonPopupSprite.height = height;

            // All three buttons are first taken out of the grid and then added back in enum order,
            // so they return as Strengthen, Fusion, Sold.
            for (int i = 0; i < (int)PopupType.Count; i++)
            {
                Transform tra = m_ButtonPopup[i].transform;
                tra.parent = m_Transform;
            }

            Transform grid = m_ButtonPopupGrid.transform;
            for (int i = 0; i < (int)PopupType.Count; i++)
            {
                Transform tra = m_ButtonPopup[i].transform;
                tra.parent = grid;
                tra.gameObject.SetActive(true);
            }
            m_ButtonPopupGrid.Reposition();
        }
    }

    /// <summary>
    /// Public way for other code to park the popup.
    /// </summary>
    public void ButtonPopupMoveOut()
    {
        ButtonPopupMove(null);
    }

    private void ButtonPopupMove(Transform parent)
    {
        // null parks the popup at m_Remove. Any other transform snaps the popup to that entry's
        // world position.
        if (parent == null)
        {
            m_ButtonPopupTra.position = m_Remove;
        }
        else
        {
            m_ButtonPopupTra.position = parent.position;
        }
    }

    /// <summary>
    /// Parks every sub-filter button under this view, off screen, then moves only the listed ones
    /// back into the grid. Passing null leaves the row empty, as on the Item tab.
    /// </summary>
    private void ButtonViceMoveOut(ViceSelectType[] type)
    {
        // 將所有按鈕移出
        for (int i = 0, max = m_ButtonVice.Length; i < max; i++)
        {
            Transform tra = m_ButtonVice[i].transform;
            tra.parent = m_Transform;
            tra.localPosition = m_Remove;
        }

        if (type != null)
        {
            // 調整按鈕grid位置 然後賦予type所帶的按鈕
            Transform grid = m_ButtonViceGrid.transform;
            for (int i = 0, max = type.Length; i < max; i++)
            {
                // Each listed enum value is used as the index of its button.
                int idx = (int)type[i];
                Transform tra = m_ButtonVice[idx].transform;
                tra.parent = grid;
            }
            m_ButtonViceGrid.Reposition();
        }
    }

    /// <summary>
    /// A function to loop "Content"
    /// </summary>
    /// <param name="action"></param>
    private void ContentsForLoop(Action<UIEquipmentContent> action)
    {
        // Contents comes from the base Bag. Its count is read once, before the loop starts.
        List<UIEquipmentContent> list = Contents;
        for (int i = 0, max = list.Count; i < max; i++)
        {
            UIEquipmentContent content = list[i];
            action(content);
        }
    }

    /// <summary>
    /// 從新召喚清單
    /// </summary>
    private void Relist(bool ResetPopupList = true)
    {
        // Hiding clears the selection, the batch toggle and the popup, and showing rebuilds the
        // list from the save.
        OnHide(ResetPopupList);
        OnShow();
        ButtonPopupMove(null);
    }

    public override void OnHide(bool ResetPopupList = true)
    {
        base.OnHide(ResetPopupList);
        m_BatchSaleToggle.value = false;
        // Forgetting the selection makes ButtonPopupAction return early until a new entry is
        // tapped.
        m_SelectItem = null;
        ButtonPopupMove(null);
    }
}
