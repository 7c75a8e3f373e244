/*
 * Lets the player fuse a chosen skill equipment and a fusion item into a base equipment, showing a
 * live preview of the outcome. Init fills the base and result slots at once. The skill and item
 * slots open the item bag window and write the pick back through a callback that refreshes the
 * preview. The OK button checks the strengthen limit and the mercenary's requirements, then Fusion
 * applies the result to the base object and consumes the inputs in the save. Slot refreshes wait
 * until the success animation ends, and m_AniPlaying blocks both buttons until then.
 */
using System;
using UnityEngine;

public class UIFusion : MonoBehaviour
{
    /// <summary>
    /// Indexes both m_UIEquipmentContent and m_TempItem; Count sizes the arrays, so the slots and
    /// the serialized contents must stay in this order.
    /// </summary>
    private enum ContentType
    {
        Base,
        Skill,
        Item,
        Result,
        Count
    }

    private enum ButtonType
    {
        Ok,
        Cancel,
    }

    [SerializeField] private UIEquipmentContent[] m_UIEquipmentContent = new UIEquipmentContent[(int)ContentType.Count];
    [SerializeField] private UIButton[] m_UIButton;

    /// <summary>
    /// Working objects per slot: Base is the very equipment passed to Init, Result is a separate
    /// preview object, and Skill and Item stay null until picked.
    /// </summary>
    private Item[] m_TempItem = new Item[(int)ContentType.Count];

    private UIFusionWindow window;

    private bool m_AniPlaying;
    private bool m_CloseAfterFusion;

    private bool ItemNotNull
    {
        get
        {
            return m_TempItem[(int)ContentType.Skill] != null &&
                   m_TempItem[(int)ContentType.Item] != null;
        }
    }
    private UIAnimation m_UIAnimation;
    private const string m_FusionSuccess = "UIFusion_success";
    private const int BaseIndex = (int)ContentType.Base;
    private const int SkillIndex = (int)ContentType.Skill;
    private const int ItemIndex = (int)ContentType.Item;
    private const int ResultIndex = (int)ContentType.Result;
    /// <summary>
    /// True when the last preview both fused and used a type A item; FusionButton reads it for the
    /// max strengthen check.
    /// </summary>
    private bool m_Consumption;

    public void Init(EquipmentData data, UIFusionWindow window)
    {
        m_UIAnimation = UIAnimation.Get(gameObject);
        this.window = window;
        UIManager uiManager = Singleton<UIManager>.Instance;
        UIItemBagWindow itemBag = UIManager.Window<UIItemBagWindow>();
        // Both picker callbacks write into this one captured variable, so the equipment type and
        // excluded item set by the skill picker are still set when the item picker opens.
        Bag.UseItemType usetype = Bag.UseItemType.Default;

        for (int idx = 0; idx < (int)ContentType.Count; idx++)
        {
            ContentType type = (ContentType)idx;
            switch (type)
            {
                case ContentType.Base:
                    m_UIEquipmentContent[idx].SetData(data);
                    m_TempItem[idx] = data;
                    break;
                case ContentType.Skill:
                    m_UIEquipmentContent[idx].SetData(null, ()=>
                    {
                        usetype.m_UseType = Bag.UseType.Equipment;
                        usetype.m_EquipmentType = data.Type;
                        usetype.m_ExcludeItem = data;
                        // The bag calls this with the picked equipment: it is stored and shown,
                        // the preview is recomputed, and then the bag is closed.
                        itemBag.SetData((item)=>
                        {
                            m_TempItem[SkillIndex] = item;
                            m_UIEquipmentContent[SkillIndex].SetData(item);
                            UpdateUI();
                            uiManager.HideWindow<UIItemBagWindow>();
                        }, usetype);
                        uiManager.ShowWindow<UIItemBagWindow>(UILayerType.Guide);
                    });
                    break;
                case ContentType.Item:
                    m_UIEquipmentContent[idx].SetData(null, ()=>
                    {
                        usetype.m_UseType = Bag.UseType.Item;
                        usetype.m_ItemType = ItemType.Fusion;
                        itemBag.SetData((item) =>
                        {
                            m_TempItem[ItemIndex] = item;
                            m_UIEquipmentContent[ItemIndex].SetData(item);
                            UpdateUI();
                            uiManager.HideWindow<UIItemBagWindow>();
                        }, usetype);
                        uiManager.ShowWindow<UIItemBagWindow>(UILayerType.Guide);
                    });
                    break;
                case ContentType.Result:
                    // A new object, so UpdateUI can rewrite the preview without touching the base
                    // equipment until Fusion applies it.
                    EquipmentData resultEquipment = new EquipmentData(data);
                    m_UIEquipmentContent[idx].SetData(resultEquipment);
                    m_TempItem[idx] = resultEquipment;
                    break;
            }
        }

        itemBag.Hide();
        m_UIButton[(int)ButtonType.Ok].onClick
            .Add(new EventDelegate(FusionButton));
        m_UIButton[(int)ButtonType.Cancel].onClick
            .Add(new EventDelegate(Close));
    }

    /// <summary>
    /// Rebuilds the preview from scratch each time: the result is reset to the base, fused with the
    /// skill equipment, then possibly strengthened. Does nothing until both picks exist.
    /// </summary>
    private void UpdateUI()
    {
        if(!ItemNotNull)
            return;

        EquipmentData resultEquipment = (EquipmentData)m_TempItem[(int)ContentType.Result];
        ItemData item =  (ItemData)m_TempItem[(int)ContentType.Item];
        var useType = item.UseViceType;
        var useStrengthen = useType == ItemData.ViceType.A;
        EquipmentData baseEquipment = (EquipmentData)m_TempItem[(int)ContentType.Base];
        EquipmentData skillEquipment = (EquipmentData)m_TempItem[(int)ContentType.Skill];
        resultEquipment.SetData(baseEquipment);
        // Fusion gets true as its second argument only for a type C item; consumption needs both a
        // true return and a type A item.
        m_Consumption = resultEquipment.Fusion(skillEquipment, useType == ItemData.ViceType.C) && useStrengthen;
        if (m_Consumption)
        {
            // If the fused result is already at max strengthen, the preview is reset to the
            // unchanged base; otherwise it gains one level on top of what Fusion left.
            if (resultEquipment.IsMaxStrengthen && useStrengthen)
            {
                resultEquipment.SetData(baseEquipment);
            }
            else
            {
                resultEquipment.Strengthen++;
            }
        }
        m_UIEquipmentContent[(int)ContentType.Result].SetData(resultEquipment);
    }

    private void FusionButton()
    {
        if(!ItemNotNull || m_AniPlaying)
            return;

        EquipmentData baseEqui = (EquipmentData)m_TempItem[(int)ContentType.Base];
        EquipmentData resultEqui = (EquipmentData)m_TempItem[(int)ContentType.Result];

        ItemData item = (ItemData)m_TempItem[(int)ContentType.Item];

        var useStrengthen = item.UseViceType == ItemData.ViceType.A;

        // Stops before anything is spent when a type A item would strengthen a base that is
        // already maxed, showing the IsMaxStrengthen text.
        if (baseEqui.IsMaxStrengthen && useStrengthen && m_Consumption)
        {
            YesModalViewWindow.ShowPopup(Localization.Get("IsMaxStrengthen"));
            return;
        }

        var save = DataManager.GetSaveData();
        var mercenary = window.GetMercenary;
        // When the equipment belongs to a mercenary who cannot meet the result's requirements, the
        // player must agree first; the result is then unequipped back into the save and the screen
        // closes when the animation ends.
        if (mercenary != null)
        {
            bool enoughToEquipment = Mercenary.CheckRequire(mercenary, resultEqui);
            if (!enoughToEquipment)
            {
                YesNoModalViewWindow.ShowPopup(Localization.Get("LackOfValue"), () =>
                {
                    Fusion(baseEqui, resultEqui, item, save);
                    EquipmentData remove = mercenary.SwitchEquipment(resultEqui.Type, null);
                    save.AddItem(remove);
                    DataManager.Save();
                    m_CloseAfterFusion = true;
                }, null);
                return;
            }
        }
        Fusion(baseEqui, resultEqui, item, save);
    }

    /// <summary>
    /// Writes the outcome to the data and the save at once, but holds every slot refresh in update,
    /// which runs when the success clip finishes.
    /// </summary>
    private void Fusion(EquipmentData baseEqui, EquipmentData resultEqui, ItemData item, SaveData save)
    {
        m_AniPlaying = true;
        EquipmentData skillEquipment = (EquipmentData) m_TempItem[(int) ContentType.Skill];
        // baseEqui is the object passed to Init, so the result reaches whatever else holds that
        // equipment.
        baseEqui.SetData(resultEqui);
        save.RemoveItem(skillEquipment);
        // Clearing the skill slot makes ItemNotNull false, so another fusion needs a new skill
        // pick.
        m_TempItem[(int) ContentType.Skill] = null;

        // Runs first within update: it refreshes the base and skill slots, clears the lock and,
        // after a mercenary fusion, closes the screen before the item slot handler added below
        // runs.
        Action update = () =>
        {
            m_UIEquipmentContent[(int)ContentType.Base].SetData(baseEqui);
            m_UIEquipmentContent[(int)ContentType.Skill].SetEmpty();
            m_AniPlaying = false;
            if (m_CloseAfterFusion)
                Close();
        };

        // Example: with 1 fusion item left the amount drops to 0, so the item is removed from the
        // save and its slot emptied; with 3 left the slot shows 2 and the save is updated.
        item.Amount--;

        if (item.Amount == 0)
        {
            save.RemoveItem(item);
            m_TempItem[(int)ContentType.Item] = null;

            update += () =>
            {
                m_UIEquipmentContent[(int)ContentType.Item].SetEmpty();
            };
        }
        else
        {
            update += () =>
            {
                m_UIEquipmentContent[(int)ContentType.Item].SetData(item);
            };
            save.UpdateItemSave(item);
        }

        save.UpdateEquipmentSave(baseEqui);

        DataManager.Save();

        // The success sound starts one second of real time later, on its own timer rather than the
        // clip's callback.
        Singleton<TimerManager>.Instance.AddRealTimeEvent(1.0f, () =>
        {
            Singleton<AudioManager>.Instance.Play("UI_success", AudioManager.CategoryType.UI);
        });
        m_UIAnimation.PlayAnimationClip(m_FusionSuccess, () =>
        {
            update();
        });
    }

    /// <summary>
    /// Ignored while the fusion animation plays; otherwise hides UIFusionWindow, whose onHide
    /// destroys this content.
    /// </summary>
    private void Close()
    {
        if(m_AniPlaying)
            return;

        var uiManager = Singleton<UIManager>.Instance;
        uiManager.HideWindow<UIFusionWindow>();
    }
}
