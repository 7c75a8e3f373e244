/*
 * Holds the equipment catalog in a ScriptableObject loaded from Resources, with one item list and
 * one skill-entry list per equipment type. The two lists of a type are parallel by index: NewData,
 * RemoveData and Sort change both together, and GetEqptSkill finds an item's skill entry by the
 * item's index. Instance loads the asset on first use and fills two lookup dictionaries with the
 * serialized lists themselves, so edits through the dictionaries change the serialized data. Each
 * EquipmentSkill builds its SkillData list from stored entries only when read, and SaveSkillData
 * writes the list back.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentDataObject : ScriptableObject
{
    [System.Serializable]
    public class EquipmentSkill
    {
        /// <summary>
        /// 메모리 적재가 느려 필요할 시에만 채운다.
        /// </summary>
        private List<SkillData> m_SkillData = new List<SkillData>(8);

        /// <summary>
        /// Stored form of the skills, aligned by index with m_SkillData once that list is built.
        /// </summary>
        [SerializeField]
        private List<SkillLevelAndChance> m_SkillSave = new List<SkillLevelAndChance>();

        public List<SkillData> GetSkillData
        {
            get
            {
                // An empty list is rebuilt from the saved entries, so after Clear the next read
                // drops any edits that were not saved.
                if (m_SkillData.Count == 0)
                {
                    int count = m_SkillSave.Count;
                    for (int i = 0; i < count; i++)
                        m_SkillData.Add(m_SkillSave[i].GetSkill());
                }

                return m_SkillData;
            }
        }

        public void SaveSkillData()
        {
            // Writes each built skill into the saved entry at the same index, which relies on both
            // lists having equal length.
            int count = m_SkillData.Count;
            for (int i = 0; i < count; i++)
                m_SkillSave[i] = m_SkillSave[i].SetData(m_SkillData[i]);
        }

        public void AddSkillData(SkillData data)
        {
            if (data == null)
                return;

            // Read through GetSkillData, so a list not yet built from the saves is built first.
            GetSkillData.Add(data);
            // A default entry keeps the saved list the same length; SaveSkillData fills it in
            // later.
            m_SkillSave.Add(SkillLevelAndChance.Default);
        }

        public void RemoveSkillData(SkillData data)
        {
            // The index from the built list removes the saved entry at the same place; while the
            // list is not yet built, nothing is found.
            if (m_SkillData.Contains(data))
            {
                int index = m_SkillData.IndexOf(data);
                m_SkillSave.RemoveAt(index);
                m_SkillData.RemoveAt(index);
            }
        }

        public void Clear()
        {
            // Only the built list is emptied; the saved entries stay.
            m_SkillData.Clear();
        }
    }

    public static readonly string FolderName = "Equipment";
    public static readonly string Path = FolderName + "/EquipmentData";

    private static EquipmentDataObject instance = null;
    public static EquipmentDataObject Instance
    {
        get
        {
            // Unity does not serialize Dictionary fields, so the dictionaries are filled here
            // after loading; the Count checks stop Dictionary.Add from throwing on a repeat call.
            if (instance == null)
                instance = Resources.Load<EquipmentDataObject>(Path);

            if (instance != null)
            {
                var equipmentDataDic = instance.m_EquipmentData;
                if (equipmentDataDic.Count == 0)
                {
                    equipmentDataDic.Add(EquipmentType.Weapon, instance.m_WeaponData);
                    equipmentDataDic.Add(EquipmentType.Armor, instance.m_ArmorData);
                    equipmentDataDic.Add(EquipmentType.Accessory, instance.m_AccessoryData);
                }

                var equipmentSkill = instance.m_EquipmentSkill;
                if (equipmentSkill.Count == 0)
                {
                    equipmentSkill.Add(EquipmentType.Weapon, instance.m_WeaponSkill);
                    equipmentSkill.Add(EquipmentType.Armor, instance.m_ArmorSkill);
                    equipmentSkill.Add(EquipmentType.Accessory, instance.m_AccessorySkill);
                }
            }

            return instance;
        }
    }

    private Dictionary<EquipmentType, List<EquipmentData>> m_EquipmentData
        = new Dictionary<EquipmentType, List<EquipmentData>>();

    private Dictionary<EquipmentType, List<EquipmentSkill>> m_EquipmentSkill
        = new Dictionary<EquipmentType, List<EquipmentSkill>>();

    // 무기
    [SerializeField, HideInInspector]
    private List<EquipmentData> m_WeaponData = new List<EquipmentData>();
    [SerializeField, HideInInspector]
    private List<EquipmentSkill> m_WeaponSkill = new List<EquipmentSkill>();

    // 방어구
    [SerializeField, HideInInspector]
    private List<EquipmentData> m_ArmorData = new List<EquipmentData>();
    [SerializeField, HideInInspector]
    private List<EquipmentSkill> m_ArmorSkill = new List<EquipmentSkill>();

    // 악세사리
    [SerializeField, HideInInspector]
    private List<EquipmentData> m_AccessoryData = new List<EquipmentData>();
    [SerializeField, HideInInspector]
    private List<EquipmentSkill> m_AccessorySkill = new List<EquipmentSkill>();

    [SerializeField]
    private Color[] m_EquipmentRare = new Color[(int)EquipmentRare.Count];

    public static Color GetColor(EquipmentRare type)
    {
        // The color array is indexed by rarity value.
        return Instance.m_EquipmentRare[(int)type];
    }

    public List<EquipmentData> GetEquipmentData(EquipmentType type)
    {
        // Returns null when the type has no list, including before Instance has filled the
        // dictionary.
        if (m_EquipmentData.ContainsKey(type))
            return m_EquipmentData[type];

        return null;
    }

    public List<EquipmentSkill> GetEquipmentSkill(EquipmentType type)
    {
        if (m_EquipmentSkill.ContainsKey(type))
            return m_EquipmentSkill[type];

        return null;
    }

    public static bool ContainsID(EquipmentType type, string id)
    {
        List<EquipmentData> eqpts = Instance.GetEquipmentData(type);
        if (eqpts != null)
        {
            int count = eqpts.Count;
            for (int i = 0; i < count; i++)
            {
                if (eqpts[i].ID == id)
                    return true;
            }
        }
        return false;
    }

    public void NewData(EquipmentType type)
    {
        EquipmentData data = new EquipmentData();
        data.Type = type;
        // The ID comes from RandomId with the type's name, and a new empty skill entry keeps the
        // two lists aligned.
        data.RandomId(type.ToString(), false);

        m_EquipmentData[type].Add(data);
        m_EquipmentSkill[type].Add(new EquipmentSkill());
    }

    public void RemoveData(EquipmentType type, EquipmentData data)
    {
        if (data == null)
            return;

        if (m_EquipmentData[type].Contains(data))
        {
            // The index is read before removal so the skill entry at the same place is removed
            // too.
            int index = m_EquipmentData[type].IndexOf(data);
            m_EquipmentData[type].Remove(data);

            m_EquipmentSkill[type].RemoveAt(index);
        }
    }

    public EquipmentSkill GetEqptSkill(EquipmentType type, EquipmentData data)
    {
        // A runtime copy is not in the list by reference, so its catalog object is looked up by ID
        // and searched for instead; if neither is found, a warning is logged and null returned.
        int index = m_EquipmentData[type].IndexOf(data);
        if (index == -1)
        {
            EquipmentData catalogData = (EquipmentData)DataManager.FindIDObject(data.ID);
            if (catalogData != null)
            {
                index = m_EquipmentData[type].IndexOf(catalogData);
            }

            if (index == -1)
            {
                Debug.LogWarning(string.Format("{0} ID : {1} Error", data.Name, data.ID));
                return null;
            }
        }

        return m_EquipmentSkill[type][index];
    }

    public void Sort(EquipmentType type)
    {
        List<EquipmentData> list = GetEquipmentData(type);
        List<EquipmentSkill> skills = GetEquipmentSkill(type);
        // Copies are taken before the in-place sort so each item's old index can still be found.
        List<EquipmentData> oldList = new List<EquipmentData>(list);
        List<EquipmentSkill> oldSkills = new List<EquipmentSkill>(skills);

        // Reorders the item list, then moves each skill entry to its item's new index.
        list.Sort((x, y) => (x.AttackType).CompareTo(y.AttackType));
        for (int i = 0; i < list.Count; i++)
            skills[i] = oldSkills[oldList.IndexOf(list[i])];
    }

    public void Clear()
    {
        // Empties every built skill list so later reads rebuild from the saved entries.
        foreach (var data in m_WeaponSkill)
            data.Clear();

        foreach (var data in m_ArmorSkill)
            data.Clear();

        foreach (var data in m_AccessorySkill)
            data.Clear();
    }

    public void SaveSkillData()
    {
        // Writes each type's built skills back into their saved entries.
        foreach (var data in m_WeaponSkill)
            data.SaveSkillData();

        foreach (var data in m_ArmorSkill)
            data.SaveSkillData();

        foreach (var data in m_AccessorySkill)
            data.SaveSkillData();
    }
}
