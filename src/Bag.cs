using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the item lists (UIBagList, UIItemBag, UIBag): a grid of pooled UIEquipmentContent rows
/// built from GetItemList, an optional filter dropdown whose entries come from PopupContentVir, and
/// a close button that calls onClick.
/// </summary>
public abstract class Bag : MonoBehaviour
{
    public enum UseType
    {
        Equipment,
        Item
    }

    /// <summary>
    /// What a list shows: equipment of one type (with a filter and an item left out) or items of
    /// one type.
    /// </summary>
    public struct UseItemType
    {
        public UseType m_UseType;
        public EquipmentType m_EquipmentType;
        public ItemType m_ItemType;
        /// <summary>
        /// Left out of an equipment list, and the reference for SameSkill.
        /// </summary>
        public Item m_ExcludeItem;

        public static UseItemType Default
        {
            get
            {
                UseItemType useItemType = new UseItemType();
                useItemType.m_UseType = UseType.Equipment;
                useItemType.m_EquipmentType = EquipmentType.Weapon;
                useItemType.m_ItemType = ItemType.All;
                useItemType.m_ExcludeItem = null;
                return useItemType;
            }
        }
    }

    /// <summary>
    /// Equipment filters. Values index UIBagList.m_ButtonVice, so the order must match its buttons;
    /// Count sizes that array. The names are also the localization keys of the dropdown entries.
    /// </summary>
    public enum ViceSelectType
    {
        All,
        NearWeapon,
        FarWeapon,
        MagWeapon,
        SkillA,
        SkillB,
        SameSkill,
        Count
    }

    /// <summary>
    /// Parent of the rows.
    /// </summary>
    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private UIScrollView m_ScrollView;
    /// <summary>
    /// The list's own panel (the scroll view's), which SetDepth lifts; the scroll view's panel is
    /// used when this is empty.
    /// </summary>
    [SerializeField]
    private UIPanel m_Panel;
    /// <summary>
    /// Filter dropdown, filled from PopupContentVir; hidden when that is null.
    /// </summary>
    [SerializeField]
    private UIPopupList m_PopupList;
    /// <summary>
    /// Close or background button; its click calls onClick.
    /// </summary>
    [SerializeField]
    private UIButton m_CloseButton;

    private List<UIEquipmentContent> m_Contents = new List<UIEquipmentContent>(32);
    private ViceSelectType m_ViceSelect = ViceSelectType.All;
    private ViceSelectType[] m_PopupContent;
    private bool m_Prepared;
    // Set while the code itself changes the dropdown, so only a player's pick relists.
    private bool m_IgnorePopupChange;

    protected List<UIEquipmentContent> Contents
    {
        get
        {
            return m_Contents;
        }
    }

    protected UIPopupList PopupList
    {
        get
        {
            return m_PopupList;
        }
    }

    protected UIScrollView GetGridScrollView
    {
        get
        {
            return m_ScrollView;
        }
    }

    /// <summary>
    /// The current filter; setting it also moves the dropdown, without relisting.
    /// </summary>
    protected ViceSelectType ViceSelect
    {
        get
        {
            return m_ViceSelect;
        }
        set
        {
            m_ViceSelect = value;
            ShowPopupValue(value);
        }
    }

    /// <summary>
    /// Entries of the filter dropdown, first one the default; null for a list without one.
    /// </summary>
    protected abstract ViceSelectType[] PopupContentVir { get; }

    /// <summary>
    /// The entries to list with the current filter; null lists nothing.
    /// </summary>
    protected abstract List<Item> GetItemList { get; }

    protected abstract void onClick();

    /// <summary>
    /// Binds a row taken from the pool to one entry of GetItemList, click handler included.
    /// </summary>
    protected abstract void SetContentData(UIEquipmentContent content, Item item);

    private void Awake()
    {
        Prepare();
    }

    /// <summary>
    /// Builds the rows from GetItemList; rows of an earlier build go back to the pool first.
    /// </summary>
    public virtual void Init()
    {
        Prepare();
        BuildList();
    }

    /// <summary>
    /// Returns the rows to the pool. ResetPopupList also sets the dropdown back to its first
    /// entry; a list without a dropdown keeps its filter.
    /// </summary>
    public virtual void OnHide(bool ResetPopupList = true)
    {
        Prepare();
        ReturnContents();

        if (ResetPopupList && m_PopupContent != null)
        {
            ViceSelect = m_PopupContent[0];
        }
    }

    public virtual void SetDepth(int value)
    {
        UIPanel panel = m_Panel;
        if (panel == null && m_ScrollView != null)
        {
            panel = m_ScrollView.panel;
        }

        if (panel != null)
        {
            panel.depth = value;
        }
    }

    /// <summary>
    /// One-time wiring of the close button and the dropdown; runs from Awake, or from the first
    /// Init or OnHide when the view was made inactive.
    /// </summary>
    private void Prepare()
    {
        if (m_Prepared)
        {
            return;
        }
        m_Prepared = true;

        if (m_CloseButton != null)
        {
            m_CloseButton.onClick.Add(new EventDelegate(onClick));
        }

        ViceSelectType[] content = PopupContentVir;
        if (content != null && content.Length > 0)
        {
            m_PopupContent = content;
        }

        if (m_PopupList == null)
        {
            return;
        }

        if (m_PopupContent == null)
        {
            m_PopupList.gameObject.SetActive(false);
            return;
        }

        m_PopupList.Clear();
        for (int i = 0; i < m_PopupContent.Length; i++)
        {
            m_PopupList.AddItem(m_PopupContent[i].ToString());
        }
        // The entries are enum names, shown through Localization.
        m_PopupList.isLocalized = true;

        if (System.Array.IndexOf(m_PopupContent, m_ViceSelect) < 0)
        {
            m_ViceSelect = m_PopupContent[0];
        }
        ShowPopupValue(m_ViceSelect);
        m_PopupList.onChange.Add(new EventDelegate(OnPopupChange));
    }

    private void ShowPopupValue(ViceSelectType type)
    {
        if (m_PopupList == null || m_PopupContent == null || System.Array.IndexOf(m_PopupContent, type) < 0)
        {
            return;
        }

        m_IgnorePopupChange = true;
        m_PopupList.value = type.ToString();
        m_IgnorePopupChange = false;
    }

    /// <summary>
    /// A pick in the dropdown sets the filter and relists, keeping the rest of the list's state.
    /// </summary>
    private void OnPopupChange()
    {
        if (m_IgnorePopupChange || m_PopupContent == null)
        {
            return;
        }

        string value = m_PopupList.value;
        for (int i = 0; i < m_PopupContent.Length; i++)
        {
            ViceSelectType type = m_PopupContent[i];
            if (type.ToString() != value)
            {
                continue;
            }

            if (type != m_ViceSelect)
            {
                m_ViceSelect = type;
                // A hidden list only keeps the choice; its next Init lists with it.
                if (gameObject.activeInHierarchy)
                {
                    OnHide(false);
                    BuildList();
                }
            }
            return;
        }
    }

    private void BuildList()
    {
        ReturnContents();

        List<Item> items = GetItemList;
        if (items != null)
        {
            // Copied because SaveData hands out one shared buffer for every list it returns.
            items = new List<Item>(items);
            Transform parent = m_Grid != null ? m_Grid.transform : transform;
            for (int i = 0, max = items.Count; i < max; i++)
            {
                Item item = items[i];
                if (item == null)
                {
                    continue;
                }

                UIEquipmentContent content = GetPool<UIEquipmentContent>.Get(32);
                if (content == null)
                {
                    break;
                }

                Transform tra = content.transform;
                tra.parent = parent;
                tra.localPosition = Vector3.zero;
                tra.localScale = Vector3.one;
                SetContentData(content, item);
                m_Contents.Add(content);
            }
        }

        if (m_Grid != null)
        {
            m_Grid.Reposition();
        }
        if (m_ScrollView != null)
        {
            m_ScrollView.ResetPosition();
        }
    }

    private void ReturnContents()
    {
        for (int i = 0, max = m_Contents.Count; i < max; i++)
        {
            UIEquipmentContent content = m_Contents[i];
            if (content != null)
            {
                content.ReturnToPool();
            }
        }
        m_Contents.Clear();
    }
}
