/*
 * Holds one player's saved progress as a Unity asset and applies every change to it: experience
 * and level with their caps and unlock levels, money, owned mercenaries, bag equipment and items,
 * adventure logs, up to three pending expedition returns, and per-stage difficulty. Equipment and
 * items are stored in serializable save lists. They are mirrored in runtime lists that are built
 * lazily from those save lists, and every add, remove and update keeps the two in step by shared
 * index. An expedition result arrives through AddSetOffLog. ReturnUpgrade later claims it: it
 * frees the slot, grants or sells the drops, writes a log, awards experience and loyalty, then
 * calls DataManager.Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveData : ScriptableObject
{
    /// <summary> 经验数值 </summary>
    [SerializeField]
    private int m_Exp;
    /// <summary> 初始等级 </summary>
    [SerializeField]
    private int m_PlayerLevel = 1;
    /// <summary> 原有的货币 </summary>
    [SerializeField]
    private int m_Money;
    /// <summary> 拥有的佣兵 </summary>
    [SerializeField]
    private List<Mercenary> m_Mercenary = new List<Mercenary>();
    /// <summary> 武器装备 </summary>
    [SerializeField]
    private List<EquipmentSave> m_EquipmentSave = new List<EquipmentSave>(64);
    /// <summary>
    /// Runtime mirror of m_EquipmentSave that is not serialized; it is built on the first read of
    /// EquipmentDatas and from then on must stay index-aligned with the save list.
    /// </summary>
    private List<EquipmentData> m_EquipmentData;
    /// <summary> 道具 </summary>
    [SerializeField]
    private List<ItemSave> m_ItemSave = new List<ItemSave>(64);
    /// <summary>
    /// Runtime mirror of m_ItemSave, built on the first read of ItemDatas and index-aligned with it
    /// in the same way as the equipment pair.
    /// </summary>
    private List<ItemData> m_ItemData;
    /// <summary> 通关数 </summary>
    [SerializeField]
    private int m_StageClearNumber;
    /// <summary> 冒险纪录 </summary>
    [SerializeField]
    private List<LogRecords> m_LogRecords = new List<LogRecords>(m_LogRecordsLimit + 1);
    /// <summary> 存起来纪录表 </summary>
    [SerializeField]
    private SetOffLog[] m_SetOffLog = new SetOffLog[3];
    /// <summary> 每个难度通关数 </summary>
    [SerializeField]
    private int[] m_StageDifficulty;
    /// <summary>
    /// Shared result buffer for GetEquipmentList and GetItemList: each call clears and refills it,
    /// so a list returned earlier changes under the caller on the next call.
    /// </summary>
    private List<Item> m_TempItem = new List<Item>(64);

    /// <summary> 紀錄上限 </summary>
    public const int m_LogRecordsLimit = 6;
    /// <summary> 等级上限 </summary>
    public const int m_PlayerLevelLimit = 9;
    /// <summary> 2等开锁强化和佣兵2号位 </summary>
    public const int m_UnlockStrengthenAndMercenary2 = 2;
    /// <summary> 4等开锁佣兵3号位 </summary>
    public const int m_UnlockMercenary3 = 4;
    /// <summary> 5等开锁合成 </summary>
    public const int m_UnlockFusion = 5;
    /// <summary> 6等开锁精进难度 </summary>
    public const int m_UnlockDifficultyUp = 6;
    /// <summary> 7等开锁精进强化上限 </summary>
    public const int m_UnlockStrengthenUp = 7;
    /// <summary> 8等开锁折扣 </summary>
    public const int m_UnlockDiscount = 8;
    /// <summary> 解禁类型 </summary>
    public enum UnlockType : int { Strengthen, Fusion, DifficultyUp, StrengthenUp, Discount }

    /// <summary> 玩家等级 </summary>
    public int PlayerLevel
    {
        get
        {
            return m_PlayerLevel;
        }
        private set
        {
            // Values above m_PlayerLevelLimit are clamped to 9, so an increment at the cap leaves
            // the level unchanged.
            int level = value;
            if (level > m_PlayerLevelLimit)
            {
                level = m_PlayerLevelLimit;
            }
            m_PlayerLevel = level;
        }
    }
    /// <summary> 玩家经验 </summary>
    public int Exp
    {
        get
        {
            return m_Exp;
        }
        private set
        {
            // Stores the value, then caps it at MaxExp for the current level, e.g. level 2 caps at
            // 1000; there is no lower bound here.
            m_Exp = value;
            int exp = MaxExp;
            if (value >= exp)
            {
                m_Exp = exp;
            }
        }
    }
    /// <summary> 升等需要的经验 </summary>
    public int MaxExp
    {
        get
        {
            // Linear cost per level: level 1 needs 500, level 4 needs 2000.
            return PlayerLevel * 500;
        }
    }
    /// <summary> 人物是否已经满级 </summary>
    private bool IsMaxLevel
    {
        get
        {
            return PlayerLevel >= m_PlayerLevelLimit;
        }
    }
    /// <summary> 玩家金钱 </summary>
    public int Money
    {
        get
        {
            return m_Money;
        }
        private set
        {
            m_Money = value;
            if (m_Money < 0)
            {
                m_Money = 0;
            }
        }
    }
    /// <summary> 能力值最大能到多少 </summary>
    public int MaxValue
    {
        get
        {
            // Stat cap starts at 20 and grows 10 per level: level 1 gives 20, level 5 gives 60,
            // level 9 gives 100.
            return 20 + 10 * (PlayerLevel - 1);
        }
    }
    /// <summary> 总通关数 </summary>
    public int StageClearNumber
    {
        get
        {
            return m_StageClearNumber;
        }
    }
    /// <summary> 队伍成员 </summary>
    public List<Mercenary> Mercenarys
    {
        get
        {
            return m_Mercenary;
        }
    }
    /// <summary> 佣兵上限 </summary>
    public int MercenaryLimit
    {
        get
        {
            // Slots are 1 at level 1, 2 at levels 2–3, and 3 from level 4; the higher threshold is
            // tested first, so level 5 yields 3.
            int result = 1;
            int playerLevel = PlayerLevel;
            if (playerLevel >= m_UnlockMercenary3)
            {
                result = 3;
            }
            else if (playerLevel >= m_UnlockStrengthenAndMercenary2)
            {
                result = 2;
            }
            return result;
        }
    }
    /// <summary> 佣兵是否招满了 </summary>
    public bool MercenarysIsFull
    {
        get
        {
            // Uses >= so a roster already above the limit still counts as full.
            return m_Mercenary.Count >= MercenaryLimit;
        }
    }
    /// <summary> 該冒險地區進度 </summary>
    public int StageDifficulty(string stageName, int setValue = -5)
    {
        // The array is resized to the current stage count on every call: it is created zero-filled
        // when missing, or copied into a new array when the count changed, keeping the leading
        // entries and dropping or zero-filling the rest.
        var stageData = DataManager.GetStageData();
        int stageCount = stageData.StageCount;
        if (m_StageDifficulty == null)
        {
            m_StageDifficulty = new int[stageCount];
        }
        else if (m_StageDifficulty.Length != stageCount)
        {
            int[] array = m_StageDifficulty;
            int copyCount = array.Length;
            m_StageDifficulty = new int[stageCount];
            if (copyCount > stageCount)
            {
                copyCount = stageCount;
            }
            Array.Copy(array, m_StageDifficulty, copyCount);
        }
        int stageIndex = stageData.StageNumber(stageName);
        int result = m_StageDifficulty[stageIndex];
        // -5 marks a read-only call, so a delta of exactly -5 cannot be applied. Any other delta
        // is added and the stored value is clamped to 0–5, e.g. 4 with setValue 3 becomes 5, and 1
        // with setValue -2 becomes 0.
        if (setValue != -5)
        {
            result = (m_StageDifficulty[stageIndex] += setValue);
            if (result < 0)
            {
                result = (m_StageDifficulty[stageIndex] = 0);
            }
            else if (result > 4)
            {
                result = (m_StageDifficulty[stageIndex] = 5);
            }
        }
        return result;
    }
    /// <summary> 獲取裝備 </summary>
    public List<EquipmentData> EquipmentDatas
    {
        get
        {
            // Built only once from m_EquipmentSave; a save entry whose GetEquipment returns null
            // is dropped from the save list too, so both stay index-aligned. Later changes go
            // through AddItem and RemoveItem, which update both lists together.
            if (m_EquipmentData == null)
            {
                m_EquipmentData = new List<EquipmentData>(64);
                for (int num = 0, count = m_EquipmentSave.Count; num < count; num++)
                {
                    var equipmentData = m_EquipmentSave[num].GetEquipment();
                    if (equipmentData != null)
                    {
                        m_EquipmentData.Add(equipmentData);
                    }
                    else
                    {
                        m_EquipmentSave.RemoveAt(num--);
                        count--;
                    }
                }
            }
            return m_EquipmentData;
        }
    }
    /// <summary> 獲取道具 </summary>
    public List<ItemData> ItemDatas
    {
        get
        {
            // Same lazy build as EquipmentDatas, from m_ItemSave through GetItem.
            if (m_ItemData == null)
            {
                m_ItemData = new List<ItemData>(64);
                for (int num = 0, count = m_ItemSave.Count; num < count; num++)
                {
                    var itemData = m_ItemSave[num].GetItem();
                    if (itemData != null)
                    {
                        m_ItemData.Add(itemData);
                    }
                    else
                    {
                        m_ItemSave.RemoveAt(num--);
                        count--;
                    }
                }
            }
            return m_ItemData;
        }
    }
    /// <summary> 取得裝備資料 </summary>
    public List<Item> GetEquipmentList(EquipmentType type, Bag.ViceSelectType viceSelectType = Bag.ViceSelectType.All, Item excludeItem = null)
    {
        // Clears the shared buffer, which empties any list a previous GetEquipmentList or
        // GetItemList call returned.
        m_TempItem.Clear();
        for (int num = 0, count = EquipmentDatas.Count; num < count; num++)
        {
            EquipmentData equipmentData = EquipmentDatas[num];
            // Only equipment of the requested type is considered, and excludeItem is compared by
            // reference.
            if (equipmentData.Type == type)
            {
                if (excludeItem != null && equipmentData == excludeItem)
                {
                    continue;
                }

                // Any select type other than All, SkillA, SkillB and SameSkill acts as an
                // attack-type filter. NearWeapon, FarWeapon and MagWeapon keep the matching
                // AttackType, and any other such value adds nothing.
                if (viceSelectType != Bag.ViceSelectType.All && viceSelectType != Bag.ViceSelectType.SkillA && viceSelectType != Bag.ViceSelectType.SkillB && viceSelectType != Bag.ViceSelectType.SameSkill)
                {
                    if (viceSelectType == Bag.ViceSelectType.NearWeapon)
                    {
                        if (equipmentData.AttackType == AttackType.Near)
                        {
                            m_TempItem.Add(equipmentData);
                        }
                    }
                    else if (viceSelectType == Bag.ViceSelectType.FarWeapon)
                    {
                        if (equipmentData.AttackType == AttackType.Far)
                        {
                            m_TempItem.Add(equipmentData);
                        }
                    }
                    else if (viceSelectType == Bag.ViceSelectType.MagWeapon)
                    {
                        // 武器、魔法武器才用到不過以防萬一還是寫進來好
                        if (equipmentData.AttackType == AttackType.Mag)
                        {
                            m_TempItem.Add(equipmentData);
                        }
                    }
                }
                else if (excludeItem != null && viceSelectType == Bag.ViceSelectType.SameSkill)
                {
                    EquipmentData excludeData = (EquipmentData)excludeItem;
                    for (int j = 0; j < (int)SkillClass.Count; j++)
                    {
                        SkillClass skillClass = (SkillClass)j;
                        SkillData skillData = excludeData.GetSkillData(skillClass);
                        SkillData skillData2 = equipmentData.GetSkillData(skillClass);
                        if (skillData != null && skillData2 != null && skillData.ID == skillData2.ID)
                        {
                            m_TempItem.Add(equipmentData);
                            // One shared skill is enough, and the break keeps the same item from
                            // being added once per matching class.
                            break;
                        }
                    }
                }
                else if (viceSelectType == Bag.ViceSelectType.SkillA)
                {
                    if (!string.IsNullOrEmpty(equipmentData.SkillA))
                    {
                        m_TempItem.Add(equipmentData);
                    }
                }
                else if (viceSelectType == Bag.ViceSelectType.SkillB)
                {
                    if (!string.IsNullOrEmpty(equipmentData.SkillB))
                    {
                        m_TempItem.Add(equipmentData);
                    }
                }
                else
                {
                    // All arrives here and keeps every item of the type.
                    m_TempItem.Add(equipmentData);
                }
            }
        }
        // Skill filters sort descending by the skill string. Every other mode sorts ascending by
        // Number*100 + StrengthenNumber, so Number 3 at strengthen 2 (302) comes before Number 4
        // at strengthen 0 (400); this keeps Number as the major key while StrengthenNumber stays
        // below 100.
        if (viceSelectType == Bag.ViceSelectType.SkillA)
        {
            m_TempItem.Sort((Item x, Item y) => -x.SkillA.CompareTo(y.SkillA));
        }
        else if (viceSelectType == Bag.ViceSelectType.SkillB)
        {
            m_TempItem.Sort((Item x, Item y) => -x.SkillB.CompareTo(y.SkillB));
        }
        else
        {
            m_TempItem.Sort((Item x, Item y) => (x.Number * 100 + x.StrengthenNumber).CompareTo(y.Number * 100 + y.StrengthenNumber));
        }
        return m_TempItem;
    }
    /// <summary> 取得道具資料 </summary>
    public List<Item> GetItemList(ItemType type)
    {
        // Shares m_TempItem with GetEquipmentList. ItemType.All takes every item, any other type
        // takes exact Type matches, and the result is sorted ascending by Number.
        m_TempItem.Clear();
        for (int num = 0, count = ItemDatas.Count; num < count; num++)
        {
            if (type == ItemType.All)
            {
                m_TempItem.Add(ItemDatas[num]);
            }
            else if (ItemDatas[num].Type == type)
            {
                m_TempItem.Add(ItemDatas[num]);
            }
        }
        m_TempItem.Sort((Item x, Item y) => x.Number.CompareTo(y.Number));
        return m_TempItem;
    }
    /// <summary> 儲存的設置數據 </summary>
    [SerializeField]
    private SettingData m_Setting = new SettingData();
    public SettingData GetSetting
    {
        get
        {
            return m_Setting;
        }
    }
    /// <summary> 取得離開冒險記錄陣列 </summary>
    public SetOffLog[] GetSetOffLog
    {
        get
        {
            // Returns the live three-slot array; an empty slot is either null or holds a log whose
            // IsNull is true, and callers must check both.
            return m_SetOffLog;
        }
    }
    /// <summary> 取得冒險記錄 </summary>
    public List<LogRecords> GetLogRecords
    {
        get
        {
            return m_LogRecords;
        }
    }
    /// <summary> 找擁有的佣兵 </summary>
    public Mercenary FindForceMercenary(string id)
    {
        // Linear search of owned mercenaries by ID; returns the first match or null.
        Mercenary result = null;
        for (int num = 0, count = m_Mercenary.Count; num < count; num++)
        {
            if (m_Mercenary[num].ID == id)
            {
                result = m_Mercenary[num];
                break;
            }
        }
        return result;
    }
    /// <summary> 找佣兵 </summary>
    public UnitBase FindMercenary(string id)
    {
        UnitBase result = null;
        // Looks the ID up in DataManager's ID registry. When nothing is found, it returns a random
        // unowned mercenary from NewMercenary instead, and that result may itself be null.
        ID fid = DataManager.FindIDObject(id);
        if (fid != null)
        {
            result = (UnitBase)fid;
        }
        else
        {
            result = this.NewMercenary();
        }
        return result;
    }
    /// <summary> 是否還有未探險的 </summary>
    public bool HaveNotExploreMercenary()
    {
        // True as soon as one owned mercenary is Actionable; false for an empty roster.
        var result = false;
        for (int num = 0, count = m_Mercenary.Count; num < count; num++)
        {
            if (m_Mercenary[num].Actionable)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    /// <summary> 新的佣兵 </summary>
    public UnitBase NewMercenary()
    {
        // Draws up to 20 random mercenary templates and returns the first whose ID no owned
        // mercenary has; with an empty roster the first draw wins. If all 20 draws hit owned IDs,
        // the result is null.
        int tries = 20;
        bool searching = true;
        int count = m_Mercenary.Count;
        UnitBase result = null;
        while (tries > 0 && searching)
        {
            var mercenaryData = DataManager.GetUnitData(UnitType.Mercenary).UnitData;
            int index = UnityEngine.Random.Range(0, mercenaryData.Count);
            if (count == 0)
            {
                result = mercenaryData[index];
                searching = false;
            }
            else
            {
                // A draw is accepted only after the last owned entry is checked without a match; a
                // match breaks out early and the outer loop draws again.
                for (int i = 0; i < count; i++)
                {
                    if (m_Mercenary[i].ID == mercenaryData[index].ID)
                    {
                        break;
                    }
                    if (i == count - 1)
                    {
                        result = mercenaryData[index];
                        searching = false;
                    }
                }
            }
            tries--;
        }
        return result;
    }
    /// <summary> 新增佣兵 </summary>
    public Mercenary AddMercenary(UnitBase unit, int day = 7)
    {
        Mercenary result = null;
        // Returns null without changes when the roster is at MercenaryLimit or unit is null.
        if (m_Mercenary.Count < MercenaryLimit && unit != null)
        {
            result = new Mercenary(unit, day);
            // The starting weapon index follows the strictly highest stat: Str gives 0, Int gives
            // 1, Dex gives 2. Any tie for the top, e.g. Str 5, Int 5, Dex 3, keeps 0.
            int weaponIndex = 0;
            int str = result.Str;
            int intel = result.Int;
            int dex = result.Dex;
            if (str > intel && str > dex)
            {
                weaponIndex = 0;
            }
            else if (intel > str && intel > dex)
            {
                weaponIndex = 1;
            }
            else if (dex > str && dex > intel)
            {
                weaponIndex = 2;
            }
            // Slot 0 gets a copy of the chosen weapon template and slot 1 a copy of the first armor
            // template; slot 2 is left null. The weapon template list must therefore hold at least
            // three entries.
            EquipmentData[] array = new EquipmentData[(int)EquipmentType.Count];
            EquipmentDataObject equipmentData = DataManager.GetEquipmentData();
            array[0] = new EquipmentData(equipmentData.GetEquipmentData(EquipmentType.Weapon)[weaponIndex]);
            array[1] = new EquipmentData(equipmentData.GetEquipmentData(EquipmentType.Armor)[0]);
            result.SetEquipment(array);
            m_Mercenary.Add(result);
        }
        return result;
    }
    /// <summary> 移除佣兵 </summary>
    public void RemoveMercenary(Mercenary mercenary)
    {
        // Does nothing when the mercenary is not owned.
        if (m_Mercenary.Contains(mercenary))
        {
            m_Mercenary.Remove(mercenary);
        }
    }
    /// <summary> 返還全部通關數 </summary>
    public void ReturnStageClearNumber()
    {
        // Marks every stage as cleared by setting the count to the total stage count.
        m_StageClearNumber = DataManager.GetStageData().StageCount;
    }
    /// <summary> 増加經驗 </summary>
    public bool AddExp(int exp)
    {
        // Zero or negative amounts return false and change nothing.
        if (exp <= 0)
        {
            return false;
        }
        // The Exp setter caps the sum at MaxExp, so one call gains at most one level. For example,
        // at level 1 with 400 exp, adding 300 stores 500, raises the level to 2 and resets exp to
        // 0.
        Exp += exp;
        // At the level cap the exp is still stored, capped, but no level-up or menu refresh
        // happens.
        if (IsMaxLevel)
        {
            return false;
        }
        bool levelUp = false;
        // Reaching exactly MaxExp triggers the level-up. Exp is reassigned before LevelUpMessage
        // raises the level, so later gains are capped by the new level's MaxExp.
        if (Exp >= MaxExp)
        {
            Exp = Exp - MaxExp;
            this.LevelUpMessage();
            levelUp = true;
        }
        // The menu window is refreshed after every gain below the cap, whether or not the level
        // changed.
        UIManager.Window<UIMenuWindow>().UpdateData(this);
        if (levelUp)
        {
            return true;
        }
        return false;
    }
    /// <summary> 取得是否已解禁 </summary>
    public bool GetUnlock(UnlockType type)
    {
        // Each type unlocks at its level constant and stays unlocked above it; Strengthen shares
        // level 2 with the second mercenary slot.
        bool result = false;
        int playerLevel = PlayerLevel;
        switch (type)
        {
            case UnlockType.Strengthen:
                if (playerLevel >= m_UnlockStrengthenAndMercenary2)
                {
                    result = true;
                }
                break;
            case UnlockType.Fusion:
                if (playerLevel >= m_UnlockFusion)
                {
                    result = true;
                }
                break;
            case UnlockType.DifficultyUp:
                if (playerLevel >= m_UnlockDifficultyUp)
                {
                    result = true;
                }
                break;
            case UnlockType.StrengthenUp:
                if (playerLevel >= m_UnlockStrengthenUp)
                {
                    result = true;
                }
                break;
            case UnlockType.Discount:
                if (playerLevel >= m_UnlockDiscount)
                {
                    result = true;
                }
                break;
        }
        return result;
    }
    /// <summary> 升级提示 </summary>
    private void LevelUpMessage()
    {
        // Raises the level by one through the clamping setter; reaching the cap of 9 shows no
        // popup.
        PlayerLevel++;
        int playerLevel = PlayerLevel;
        if (playerLevel >= m_PlayerLevelLimit)
        {
            return;
        }
        string format = string.Empty;
        // Only levels 2, 4, 5, 6, 7 and 8 have messages; at level 3 format stays empty and no
        // popup appears. Level 2 puts the new mercenary limit and stat cap on the first line and
        // the strengthen unlock on the second.
        if (playerLevel == m_UnlockStrengthenAndMercenary2)
        {
            format = LocalizationUtils.Format("UnlockMercenary", MercenaryLimit, MaxValue);
            format = string.Format("{0}\n", format);
            format += LocalizationUtils.Format("Unlock", Localization.Get("Strengthen_2", true));
        }
        else if (playerLevel == m_UnlockMercenary3)
        {
            format = LocalizationUtils.Format("UnlockMercenary", MercenaryLimit, MaxValue);
        }
        else if (playerLevel == m_UnlockFusion)
        {
            format = LocalizationUtils.Format("Unlock", Localization.Get("Fusion", true));
        }
        else if (playerLevel == m_UnlockDifficultyUp)
        {
            format = LocalizationUtils.Format("Unlock", Localization.Get("SifficultyUp", true));
        }
        else if (playerLevel == m_UnlockStrengthenUp)
        {
            format = LocalizationUtils.Format("Unlock", Localization.Get("StrengthenUp", true));
        }
        else if (playerLevel == m_UnlockDiscount)
        {
            format = LocalizationUtils.Format("Unlock", Localization.Get("Discount", true));
        }
        if (!string.IsNullOrEmpty(format))
        {
            YesModalViewWindow.ShowPopup(format);
        }
    }
    /// <summary> 新增物品 </summary>
    public void AddItem(Item data)
    {
        // Null is ignored.
        if (data == null)
        {
            return;
        }
        // Equipment never stacks: each piece is appended to the runtime list, and a matching save
        // entry is appended to m_EquipmentSave at the same index.
        if (data is EquipmentData)
        {
            EquipmentData item = (EquipmentData)data;
            EquipmentDatas.Add(item);
            EquipmentSave equipmentSave = EquipmentSave.Default;
            equipmentSave = equipmentSave.SetData(item);
            m_EquipmentSave.Add(equipmentSave);
        }
        else if (data is ItemData)
        {
            // Items stack by ID: a match increments the stored item's Amount and rewrites its save
            // entry at the same index, and the passed object itself is not kept.
            ItemData itemData = (ItemData)data;
            int count = ItemDatas.Count;
            bool isNew = false;
            if (count == 0)
            {
                isNew = true;
            }
            else
            {
                for (int num = 0; num < count; num++)
                {
                    if (itemData.ID == ItemDatas[num].ID)
                    {
                        ItemDatas[num].Amount++;
                        m_ItemSave[num] = m_ItemSave[num].SetData(ItemDatas[num]);
                        break;
                    }
                    // Reaching the last entry without a match marks the item as new.
                    if (num == count - 1)
                    {
                        isNew = true;
                    }
                }
            }
            if (isNew)
            {
                // A new item starts at Amount 1 whatever it carried, and is appended to both lists
                // at the same index.
                itemData.Amount = 1;
                ItemDatas.Add(itemData);
                ItemSave itemSave = ItemSave.Default;
                itemSave = itemSave.SetData(itemData);
                m_ItemSave.Add(itemSave);
            }
        }
    }
    /// <summary> 移除物品 </summary>
    public void RemoveItem(Item data)
    {
        if (data == null)
        {
            return;
        }
        if (data is EquipmentData)
        {
            var dataEquipment = (EquipmentData)data;
            // The index is taken from the runtime list before removal, and the same index is then
            // removed from the save list. An ItemData removal drops the whole stack whatever its
            // Amount, and data not in the bag is ignored.
            if (EquipmentDatas.Contains(dataEquipment))
            {
                int index = EquipmentDatas.IndexOf(dataEquipment);
                EquipmentDatas.Remove(dataEquipment);
                m_EquipmentSave.RemoveAt(index);
            }
        }
        else if (data is ItemData)
        {
            var dataItem = (ItemData)data;
            if (ItemDatas.Contains(dataItem))
            {
                int itemIndex = ItemDatas.IndexOf(dataItem);
                ItemDatas.Remove(dataItem);
                m_ItemSave.RemoveAt(itemIndex);
            }
        }
    }
    /// <summary> 増加金錢 </summary>
    public void AddMoney(int money)
    {
        Money += money;
        // Refreshes the menu window after the money change.
        UIManager.Window<UIMenuWindow>().UpdateData(this);
    }
    /// <summary> 添加冒险记录 </summary>
    private void AddLogRecords(FightingProcess fightingProcess)
    {
        // The new record number is one more than the highest existing Number, or 0 when there are
        // none, e.g. records 3, 4 and 5 give 6.
        int number = 0;
        for (int i = 0, count = m_LogRecords.Count; i < count; i++)
        {
            if (number <= m_LogRecords[i].Number)
            {
                number = m_LogRecords[i].Number + 1;
            }
        }
        var stageData = DataManager.GetStageData();
        int stageIndex;
        // The clear count only rises, and only for a won run on the stage's top floor; clearing
        // stage index 2 sets it to 3 if it was lower.
        bool isFloorMax = stageData.IsStageFloorMax(fightingProcess.StageName, fightingProcess.Floor, out stageIndex);
        bool isWin = fightingProcess.IsWin();
        if (isFloorMax && isWin && stageIndex + 1 > m_StageClearNumber)
        {
            m_StageClearNumber = stageIndex + 1;
        }
        var logRecords = new LogRecords(number, fightingProcess);
        m_LogRecords.Add(logRecords);
        // Sorting ascending by Number puts the oldest record at index 0. That record is dropped
        // once the list exceeds 6, keeping the six newest.
        m_LogRecords.Sort((LogRecords x, LogRecords y) => x.Number.CompareTo(y.Number));
        if (m_LogRecords.Count > m_LogRecordsLimit)
        {
            m_LogRecords.RemoveAt(0);
        }
    }
    /// <summary> 新增撤離地的記錄 </summary>
    public void AddSetOffLog(SetOffLog log)
    {
        if (log == null)
        {
            return;
        }
        // Fills the first empty slot, null or IsNull; when all three slots are taken, the log is
        // discarded without notice.
        for (int i = 0, length = m_SetOffLog.Length; i < length; i++)
        {
            if (m_SetOffLog[i] == null || m_SetOffLog[i].IsNull)
            {
                m_SetOffLog[i] = log;
                break;
            }
        }
    }
    /// <summary> 移除撤離地的記錄 </summary>
    private bool RemoveSetOffLog(int index)
    {
        // Clears the slot to null rather than shifting, so the other pending logs keep their slot
        // indices.
        if (index >= m_SetOffLog.Length)
        {
            return false;
        }
        m_SetOffLog[index] = null;
        return true;
    }
    /// <summary> 移除撤離地的記錄 </summary>
    private bool RemoveSetOffLog(SetOffLog data)
    {
        // 資料無效
        if (data == null)
        {
            return false;
        }
        // SetOffLog defines no Equals, so the same object that was stored must be passed.
        int index = Array.IndexOf(m_SetOffLog, data);
        // 沒找到
        if (index == -1)
        {
            return false;
        }
        return RemoveSetOffLog(index);
    }
    /// <summary> 更新裝備資料 </summary>
    public void UpdateEquipmentSave(EquipmentData data)
    {
        // 背包裡
        if (EquipmentDatas.Contains(data))
        {
            // A bag item's save entry is rewritten at its shared index.
            int index = EquipmentDatas.IndexOf(data);
            m_EquipmentSave[index] = m_EquipmentSave[index].SetData(data);
        }
        else
        {
            // 佣兵裝備裡
            for (int i = 0, count = m_Mercenary.Count; i < count; i++)
            {
                // Otherwise each mercenary is asked in turn until one reports that it held the
                // equipment; data found nowhere changes nothing.
                if (m_Mercenary[i].UpdateEquipmentSave(data))
                {
                    break;
                }
            }
        }
    }
    /// <summary> 更新道具資料 </summary>
    public void UpdateItemSave(ItemData data)
    {
        // Only items in the bag are synced; anything else is ignored.
        if (ItemDatas.Contains(data))
        {
            int index = ItemDatas.IndexOf(data);
            m_ItemSave[index] = m_ItemSave[index].SetData(data);
        }
    }
    /// <summary> 返回繼續探險 </summary>
    public bool ReturnUpgrade(SetOffLog datas)
    {
        // Claims with no drop choices, so no drops are added or sold.
        return ReturnUpgrade(datas, null);
    }
    /// <summary> 返回繼續探險 </summary>
    public bool ReturnUpgrade(SetOffLog datas, List<UIDropContent> uiDropContent)
    {
        // Freeing the slot first makes each claim happen once: a log that is not in the slots
        // returns false and grants nothing.
        if (RemoveSetOffLog(datas))
        {
            int saleMoney = 0;
            if (uiDropContent != null)
            {
                // The UI entry at index i decides the drop at DropData[i]: selected drops go to
                // the bag and the rest are sold for their Price. uiDropContent must not be longer
                // than DropData.
                for (int i = 0, count = uiDropContent.Count; i < count; i++)
                {
                    var item = datas.DropData[i];
                    if (uiDropContent[i].Select)
                    {
                        this.AddItem(item);
                    }
                    else
                    {
                        saleMoney += item.Price;
                    }
                }
            }
            // The sale total is credited in one AddMoney call with a single popup.
            if (saleMoney != 0)
            {
                AddMoney(saleMoney);
                YesModalViewWindow.ShowPopup(LocalizationUtils.Format("ConfessionSale", saleMoney));
            }
            var fightingProcess = datas.GetLogRecords.FightingProcess;
            AddLogRecords(fightingProcess);
            int loyaltyBonus = 0;
            // Only a win gives exp: stageIndex * 10 plus the floor proportion times 100, floored.
            // Stage index 2 at proportion 0.5 gives 20 + 50 = 70 exp and a loyalty bonus of 70 / 3
            // = 23.
            if (fightingProcess.IsWin())
            {
                var stageData = DataManager.GetStageData();
                int stageIndex;
                float proportion = stageData.StageFloorProportion(fightingProcess.StageName, fightingProcess.Floor, out stageIndex);
                int floorExp = Mathf.FloorToInt(proportion * 100f);
                int exp = stageIndex * 10 + floorExp;
                AddExp(exp);
                loyaltyBonus = exp / 3;
                YesModalViewWindow.ShowPopup(LocalizationUtils.Format("ObtainExp", exp, loyaltyBonus));
            }
            // Mercenaries are matched by stored ID among those still owned, and dismissed ones are
            // skipped. Exp and Loyalty are read at the same index, and loyalty is set to the
            // stored value plus the bonus rather than added to the current value. Setting Explore
            // to false frees the mercenary for new expeditions.
            for (int i = 0, length2 = datas.MercenaryID.Length; i < length2; i++)
            {
                Mercenary mercenary = this.FindForceMercenary(datas.MercenaryID[i]);
                if (mercenary != null)
                {
                    mercenary.AddExp(datas.Exp[i]);
                    mercenary.SetLoyalty(datas.Loyalty[i] + loyaltyBonus);
                    mercenary.Explore = false;
                }
            }
            // Saves once, after all changes are applied.
            DataManager.Save();
            return true;
        }
        return false;
    }
    /// <summary> 背記憶體 </summary>
    public void Preload()
    {
        // Reads each lazily built property so the runtime lists, mercenary equipment and pending
        // drop arrays are created now rather than on first use; the values read are discarded.
        var equipmentDatas = this.EquipmentDatas;
        var itemDatas = this.ItemDatas;
        for (int i = 0, length = m_Mercenary.Count; i < length; i++)
        {
            var mercenaryEquipment = m_Mercenary[i].Equipment;
        }
        for (int i = 0, length = m_SetOffLog.Length; i < length; i++)
        {
            // Empty slots are skipped by the same test AddSetOffLog uses.
            if (m_SetOffLog[i] != null && !m_SetOffLog[i].IsNull)
            {
                var dropData = m_SetOffLog[i].DropData;
            }
        }
    }
}
