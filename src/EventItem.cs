/*
 * Describes one possible reward of an event: an item ID resolved through DataManager, a chance
 * from 1 to 100, and a strengthen range. GenerateEqui turns an equipment entry into a new
 * EquipmentData with a weighted strengthen level and, for weapons, possibly a special roll;
 * otherwise it adds up to two random equipment skills. GenerateItem copies an item entry. Both
 * return null when the ID does not resolve to the matching item type.
 */
using System;
using UnityEngine;

[Serializable]
public class EventItem {

    [SerializeField]
    private int m_StrengthenMin = 0;

    [SerializeField]
    private int m_Chance = 20;

    [SerializeField]
    private string m_DataID = string.Empty;

    [SerializeField]
    private int m_StrengthenMax = 5;

    public EventItem(string id) {
        m_DataID = id;
    }

    /// <summary>
    /// 機率: 1 ~ 100
    /// </summary>
    public int Chance {
        get {
            return m_Chance;
        }
        set {
            m_Chance = value;
            // Clamps into 1..100, so 0 becomes 1 and 150 becomes 100; values set through
            // serialization do not pass through this setter.
            if (m_Chance < 1) {
                m_Chance = 1;
            } else if (m_Chance > 100) {
                m_Chance = 100;
            }
        }
    }

    public int StrengthenMin {
        get {
            return m_StrengthenMin;
        }
        set {
            m_StrengthenMin = value;
            if (m_StrengthenMin < 0) {
                m_StrengthenMin = 0;
            } else if (m_StrengthenMin > m_StrengthenMax) {
                m_StrengthenMin = m_StrengthenMax;
            }
        }
    }

    public int StrengthenMax {
        get {
            return m_StrengthenMax;
        }
        set {
            m_StrengthenMax = value;
            // Bounded only from below by Min, with no upper limit.
            if (m_StrengthenMax < m_StrengthenMin) {
                m_StrengthenMax = m_StrengthenMin;
            }
        }
    }

    public Item GetItem {
        get {
            Item data = null;
            // Each read does a fresh DataManager lookup; an empty ID or an object that is not an
            // Item yields null.
            if (!string.IsNullOrEmpty(m_DataID)) {
                var id = DataManager.FindIDObject(m_DataID);
                if (id is Item) {
                    data = (Item)id;
                }
            }
            return data;
        }
    }

    public EquipmentData EquiData {
        get {
            EquipmentData data = null;
            Item item = GetItem;
            if (item != null && item is EquipmentData) {
                data = (EquipmentData)item;
            }
            return data;
        }
    }

    public ItemData ItemData {
        get {
            ItemData data = null;
            Item item = GetItem;
            if (item != null && item is ItemData) {
                data = (ItemData)item;
            }
            return data;
        }
    }

    public string DataID {
        get {
            return m_DataID;
        }
        set {
            m_DataID = value;
        }
    }

    /// <summary>
    /// 產生裝備
    /// </summary>
    public EquipmentData GenerateEqui(int difficulty = 0) {
        EquipmentData equi = EquiData;
        if (equi == null) {
            return null;
        }

        var random = FightingData.GetRandomMachine;
        random.Reset();

        // Levels run from StrengthenMin up to StrengthenMax plus difficulty (accessories ignore
        // difficulty), each weighted by the cube of its distance from that top bound. Example: Min
        // 0, Max 5, difficulty 0 gives strengthen 6 and weights 216, 125, 64, 27, 8, 1 for levels
        // 0 to 5, so low levels dominate.
        int strengthen = m_StrengthenMax + 1 + (equi.Type == EquipmentType.Accessory ? 0 : difficulty);
        int chance = 0;
        for (int i = m_StrengthenMin; i < strengthen; i++) {
            int level = Mathf.Max(strengthen - i, 1);
            chance = level * level * level;
            random.Add(i, chance);
        }

        int index = 0;
        try {
            index = (int)random.Get(1, RandomMachine.Type.Normal)[0];
        } catch {
            Debug.LogWarning("RandomMachineError");
        }

        // 強化
        EquipmentData result = new EquipmentData(equi, index);

        // 特殊裝備
        bool isSpecial = false;
        if (equi.Type == EquipmentType.Weapon) {
            // Weapons only: the special chance is 1% per difficulty point, or 1% at difficulty 0;
            // difficulty 5 compares 0.05 against Random.value.
            isSpecial = (0.01f * (difficulty != 0 ? difficulty : 1)) >= UnityEngine.Random.value;
        }

        if (isSpecial) {
            result.SpecialEquipment();
        } else {
            var skill = DataManager.GetEquipmentData().GetEqptSkill(equi.Type, equi);
            if (skill != null) {
                var list = skill.GetSkillData;
                int length = list.Count;
                if (length > 0) {
                    var randomMachine = FightingData.GetRandomMachine;
                    randomMachine.Reset();
                    for (int i = 0; i < length; i++) {
                        randomMachine.Add(list[i], list[i].Chance);
                    }

                    // Random.Range with int arguments excludes the upper bound, so 0, 1 or 2
                    // skills, capped at the number available and drawn without repeats.
                    int count = UnityEngine.Random.Range(0, 3);
                    if (count > length) {
                        count = length;
                    }

                    if (count > 0) {
                        object[] getObj = randomMachine.Get(count, RandomMachine.Type.NonDuplicate);
                        for (int i = 0, max = getObj.Length; i < max; i++) {
                            SkillData skillData = (SkillData)getObj[i];
                            result.AddSkillData(skillData, true, false);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 產生道具
    /// </summary>
    public ItemData GenerateItem() {
        if (ItemData == null) {
            return null;
        }

        ItemData result = new ItemData(ItemData);
        return result;
    }
}
