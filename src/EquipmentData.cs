/*
 * Models one piece of equipment as both a catalog entry and an owned copy. Identity and stat
 * values come from a catalog object, while the upgrade count, upgrade cap, special status and the
 * skill slots (one per SkillClass) belong to each copy. Stat changes usually reset the Upgrade
 * values from the catalog with ReplyOriValue, then add the per-upgrade bonus with StrengthenUp, so
 * the bonus does not stack. AddSkillData and RemoveSkillData keep the skill slots and the
 * SkillSave array aligned by index, and can add or subtract a skill's Require values.
 * EquipmentSave is the stored form, and GetEquipment rebuilds an item from the catalog entry plus
 * the save.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentData : Restrictions, Item
{
    [SerializeField]
    private int m_Number;
    [SerializeField]
    private string m_SecondName = string.Empty;
    [SerializeField]
    private EquipmentType m_EquipmentType;
    [SerializeField]
    private AttackType m_AttackType;

    [SerializeField]
    private string m_Image = string.Empty;
    [SerializeField]
    private string m_Icon = string.Empty;

    /// <summary>
    /// Upgrade count: each point adds 3 to every nonzero Upgrade value, and every 5 points make one
    /// level of a weapon's C skill.
    /// </summary>
    private int m_StrengthenNumber;
    /// <summary>
    /// Upgrade steps used, kept within 0 to m_StrengthenMax by the Strengthen setter;
    /// IsMaxStrengthen compares the two.
    /// </summary>
    private int m_Strengthen;
    private int m_StrengthenMax = 5;
    /// <summary>
    /// Set by SpecialEquipment; a special weapon shows its second name, and ReturnToZero and
    /// StrengthenMaxUp leave a special item unchanged.
    /// </summary>
    private bool m_Special;

    [SerializeField]
    private int m_Price = 10;

    /// <summary>
    /// Indexed by SkillClass; an empty slot is null or holds a skill whose IsNull is true, and
    /// m_SkillSave holds the stored form at the same index.
    /// </summary>
    private SkillData[] m_SkillData = new SkillData[(int)SkillClass.Count];
    private SkillSave[] m_SkillSave = new SkillSave[(int)SkillClass.Count];

    /// <summary>
    /// ID of the C skill drawn for upgrades, kept so later upgrades rebuild the same skill at a new
    /// level.
    /// </summary>
    private string m_SpecialSkillID = string.Empty;

    public EquipmentData()
    {
    }

    /// <summary>
    /// Copies data, and its skills go into the slots as the same objects rather than copies.
    /// </summary>
    public EquipmentData(EquipmentData data)
    {
        if (data != null)
            SetData(data, data.SkillData);
    }

    /// <summary>
    /// Builds an upgraded copy: the values are reset to the catalog's and the upgrade bonus is
    /// added, then the C slot is granted or removed for the given count without saving.
    /// </summary>
    public EquipmentData(EquipmentData data, int strengthenOri)
    {
        if (data != null)
        {
            SetData(data, data.SkillData, strengthenOri);
            ReplyOriValue();
            StrengthenUp();

            SpecialSkill(strengthenOri, null);
        }
    }

    /// <summary>
    /// Copies only when both arguments are given, and fills the slots from skillData instead of
    /// data's own skills.
    /// </summary>
    public EquipmentData(EquipmentData data, SkillData[] skillData)
    {
        if (data != null && skillData != null)
            SetData(data, skillData);
    }

    /// <summary>
    /// Rebuilds an owned item: catalog values first, then the saved upgrade fields, then each saved
    /// skill with its Require values added. SkillSaveData becomes the save's own array, so
    /// AddSkillData writes into that array.
    /// </summary>
    public EquipmentData(EquipmentData data, EquipmentSave save)
    {
        SetData(data, null);
        SetSaveData(save);

        int count = SkillSaveData.Length;
        for (int i = 0; i < count; i++)
            AddSkillData(SkillSaveData[i].GetSkill(), false, true);
    }

    private void SetSaveData(EquipmentSave save)
    {
        // StrengthenMax is set before Strengthen so the saved count is checked against the saved
        // cap.
        StrengthenMax = save.m_StrengthenMax;
        StrengthenNumber = save.m_StrengthenNumber;
        Strengthen = save.m_Strengthen;
        Special = save.m_Special;
        SpecialSkillID = save.m_SpecialSkillID;
        SkillSaveData = save.m_SkillSave;

        // StrengthenUp runs here without ReplyOriValue, so it raises the values SetData just
        // copied.
        StrengthenUp();
    }

    #region Property

    public override string Name
    {
        get
        {
            // A special weapon shows only its localized second name; otherwise a positive count is
            // appended, so Sword with StrengthenNumber 3 reads Sword+3.
            if (Special && Type == EquipmentType.Weapon)
                return SecondName;

            string name = base.Name;
            if (StrengthenNumber > 0)
                return string.Format("{0}+{1}", name, StrengthenNumber);

            return name;
        }
    }

    public int Number
    {
        get { return m_Number; }
        set { m_Number = value; }
    }

    public string ImageName
    {
        get { return m_Image; }
        set { m_Image = value; }
    }

    public string IconName
    {
        get { return m_Icon; }
        set { m_Icon = value; }
    }

    public Texture IconTexture
    {
        get { return DataManager.GetTexture(TextureType.Icon, m_Icon); }
    }

    public string SpecialSkillID
    {
        get { return m_SpecialSkillID; }
        private set { m_SpecialSkillID = value; }
    }

    public bool Special
    {
        get { return m_Special; }
        private set { m_Special = value; }
    }

    public string SecondName
    {
        get { return Localization.Get(m_SecondName); }
    }

    public string OriSecondName
    {
        get { return m_SecondName; }
    }

    public void SetSecondName(string name)
    {
        m_SecondName = name;
    }

    public string SkillA
    {
        get
        {
            SkillData a = SkillData[(int)SkillClass.A];
            // The key is the skill ID followed by 100 minus its level, so level 3 appends 97; an
            // empty slot gives an empty string. SkillB is built the same way.
            return a != null && !a.IsNull ? a.ID + (100 - a.Level) : string.Empty;
        }
    }

    public string SkillB
    {
        get
        {
            SkillData b = SkillData[(int)SkillClass.B];
            return b != null && !b.IsNull ? b.ID + (100 - b.Level) : string.Empty;
        }
    }

    public DropType GetDropType { get { return DropType.Equipment; } }
    /// <summary>
    /// An item is empty when its displayed Name is empty, which for a special weapon is its
    /// localized second name.
    /// </summary>
    public bool IsNull { get { return string.IsNullOrEmpty(Name); } }
    public bool IsMaxStrengthen { get { return Strengthen >= StrengthenMax; } }

    public EquipmentType Type
    {
        get { return m_EquipmentType; }
        set { m_EquipmentType = value; }
    }

    public AttackType AttackType
    {
        get { return m_AttackType; }
        set { m_AttackType = value; }
    }

    /// <summary>
    /// The item's main Upgrade stat: Str, Dex or Int for a weapon by attack type, NearDef for other
    /// equipment; a weapon with any other attack type gives 0.
    /// </summary>
    public int Value
    {
        get
        {
            int num = 0;

            ValueData valueData = GetValue(ValueType.Upgrade);
            if (Type == EquipmentType.Weapon)
            {
                switch (AttackType)
                {
                    case AttackType.Near:
                        num = valueData.GetValueData(DefaultValueType.Str);
                        break;
                    case AttackType.Far:
                        num = valueData.GetValueData(DefaultValueType.Dex);
                        break;
                    case AttackType.Mag:
                        num = valueData.GetValueData(DefaultValueType.Int);
                        break;
                }
            }
            else
                num = valueData.GetValueData(DefaultValueType.NearDef);

            return num;
        }
    }

    public SkillSave[] SkillSaveData
    {
        get { return m_SkillSave; }
        private set { m_SkillSave = value; }
    }

    public SkillData[] SkillData
    {
        get { return m_SkillData; }
    }

    public int StrengthenNumber
    {
        get { return m_StrengthenNumber; }
        private set
        {
            // Negative and unchanged values are ignored.
            if (m_StrengthenNumber != value && value >= 0)
                m_StrengthenNumber = value;
        }
    }

    public int Strengthen
    {
        get { return m_Strengthen; }
        set
        {
            // A value outside 0 to the current m_StrengthenMax is dropped without notice, so the
            // cap has to be set first when both change.
            if (m_Strengthen != value && value >= 0 && value <= m_StrengthenMax)
                m_Strengthen = value;
        }
    }

    public int StrengthenMax
    {
        get { return m_StrengthenMax; }
        private set { m_StrengthenMax = value; }
    }

    public int Price
    {
        get { return m_Price; }
        set
        {
            m_Price = value;
            if (m_Price < 0)
                m_Price = 0;
        }
    }

    #endregion Property

    #region Function

    /// <summary> SkillClass타입의 SkillData를 반환 합니다. </summary>
    /// <param name="type"> SkillClass타입 </param>
    public SkillData GetSkillData(SkillClass type)
    {
        return SkillData[(int)type];
    }

    /// <summary> C스킬을 가지고 있는 여부 </summary>
    public bool HaveSkillC()
    {
        var skillData = GetSkillData(SkillClass.C);
        return skillData != null && !skillData.IsNull;
    }

    /// <summary>
    /// SkillData를 추가 합니다.
    /// </summary>
    public void AddSkillData(SkillData data, bool useNew = true, bool useRequireValueCutover = false)
    {
        if ((data == null) || data.IsNull)
            return;

        // The skill's own SkillClass picks the slot.
        int index = (int)data.SkillClass;
        SkillData skillData = null;
        // With useNew the skill is copied only into an empty slot, an occupied slot is left alone,
        // and Require is always added; otherwise the given object is stored as is, with Require
        // added only on request.
        if (useNew)
        {
            var skill = SkillData[index];
            if (skill != null && !skill.IsNull)
                return;

            skillData = new SkillData(data);

            // 요구 상승치.
            useRequireValueCutover = true;
        }
        else
            skillData = data;

        if (useRequireValueCutover)
            RequireValueCutover(skillData, true);

        this.SkillData[index] = skillData;
        // The save entry is rebuilt from the stored skill and assigned back, keeping both arrays
        // aligned.
        SkillSaveData[index] = SkillSaveData[index].SetData(skillData);
    }

    /// <summary>
    /// SkillData를 제거 합니다.
    /// </summary>
    public void RemoveSkillData(SkillData data)
    {
        if (data == null)
            return;

        // The Require values are subtracted whether or not a slot held the skill.
        int index = System.Array.IndexOf(SkillData, data);
        if (index != -1)
        {
            SkillData[index] = null;
            SkillSaveData[index] = SkillSave.Default;
        }

        RequireValueCutover(data, false);
    }

    /// <summary>
    /// 수치를 원래대로 되돌립니다.
    /// </summary>
    private void ReplyOriValue(EquipmentData equipmentData = null)
    {
        // Without an argument, the catalog object with this item's ID is the source. Only Upgrade
        // values are copied back; Require and the other value types are left as they are.
        EquipmentData data = equipmentData;
        if (data == null)
        {
            data = (EquipmentData)DataManager.FindIDObject(ID);
        }

        ValueData oriValueData = data.GetValue(ValueType.Upgrade);

        ValueData valueData = GetValue(ValueType.Upgrade);
        ValueData.ValueForLoop((type, val) =>
        {
            valueData.SetValueData(type, val);
        }, oriValueData);
    }

    /// <summary> 강화 수치를 변경 합니다. </summary>
    /// <param name="data"> 변경할 대상 </param>
    /// <param name="level"> 횟수 </param>
    public void SetStrengthen(EquipmentData data, int level)
    {
        // Strengthen is checked against this item's current cap, because StrengthenMax is copied
        // from data only on the next line. The count becomes data's count plus level, and that
        // total sets the C skill level.
        Strengthen = data.Strengthen + 1;
        StrengthenMax = data.StrengthenMax;
        int strengthenNumber = StrengthenNumber = data.StrengthenNumber + level;

        ReplyOriValue();
        StrengthenUp();

        SpecialSkill(strengthenNumber, data);
    }

    /// <summary> 특수강화 스킬을 부여하는 과정 </summary>
    /// <param name="strengthen"> 강화 수치 </param>
    /// <param name="data"> null이면 Equipment 인벤토리에 저장을 하지 않는다. </param>
    private void SpecialSkill(int strengthen, EquipmentData data)
    {
        if (Type != EquipmentType.Weapon)
            return;

        var skillData = GetSkillData(SkillClass.C);

        // Below 5 upgrades a weapon has no C skill; RemoveSkillData returns at once when the slot
        // is null.
        if (strengthen < 5)
        {
            RemoveSkillData(skillData);
            return;
        }

        // The level is the upgrade count divided by 5, rounded down: 12 gives level 2, and 20
        // gives 4.
        strengthen /= 5;

        if (skillData == null || skillData.IsNull)
        {
            SkillData generate = null;
            string id = SpecialSkillID;
            // A stored ID means a skill was already drawn, so the same skill is rebuilt from the
            // catalog at the new level.
            if (!string.IsNullOrEmpty(id))
            {
                var original = (SkillData)DataManager.FindIDObject(id);
                generate = new SkillData(original, strengthen);
            }
            else
            {
                // On the first draw the ID is kept here; with a source item it is also written
                // there and saved, so later copies draw the same skill.
                generate = GetSpecialSkill(strengthen);
                SpecialSkillID = generate.ID;

                if (data != null)
                {
                    data.SpecialSkillID = generate.ID;
                    var save = DataManager.GetSaveData();
                    save.UpdateEquipmentSave(data);
                    DataManager.Save();
                }
            }
            // The skill's Require values are added, as loading and removal count them.
            AddSkillData(generate, false, true);
        }
        else if (skillData.Level != strengthen)
        {
            // A new skill object at the new level, so a source item sharing the old one keeps its
            // level.
            AddSkillData(new SkillData(skillData, strengthen), false);
        }
    }

    /// <summary> 강화 수치 0으로 </summary>
    public void ReturnToZero(EquipmentData data)
    {
        if (Special)
            return;

        // The count and steps go to zero and the cap comes from data. The catalog Upgrade values
        // return without any bonus, and removing the C skill subtracts its Require values.
        Strengthen = 0;
        StrengthenNumber = 0;
        StrengthenMax = data.StrengthenMax;

        ReplyOriValue();

        RemoveSkillData(GetSkillData(SkillClass.C));
    }

    public void StrengthenMaxUp(EquipmentData data)
    {
        if (Special)
            return;

        // Copies data's upgrade state with the cap raised by one; Strengthen is checked against
        // the cap before the raise.
        Strengthen = data.Strengthen;
        StrengthenNumber = data.StrengthenNumber;
        StrengthenMax = data.StrengthenMax + 1;

        ReplyOriValue();
        StrengthenUp();
    }

    /// <summary> 강화수치 증가 </summary>
    private void StrengthenUp()
    {
        // Adds 3 per upgrade to every nonzero Upgrade value and leaves zeros alone: base 10 with
        // StrengthenNumber 4 becomes 22. It adds to the stored values, so it follows ReplyOriValue
        // to avoid stacking.
        int strengthen = StrengthenNumber;
        ValueData valueData = GetValue(ValueType.Upgrade);

        ValueData.ValueForLoop((type, val) =>
        {
            if (val != 0)
            {
                val = val + (3 * strengthen);
            }
            valueData.SetValueData(type, val);
        }, valueData);
    }

    private void RequireValueCutover(SkillData data, bool cutover)
    {
        // Adds the skill's Require values to the item's own when cutover is true, and subtracts
        // them otherwise: an item needing 10 Str with a skill needing 5 ends at 15, and removing
        // the skill gives 10 again.
        ValueType valueType = ValueType.Require;
        ValueData upgrade = GetValue(valueType);
        ValueData dataUpgrade = data.GetValue(valueType);

        ValueData.ValueForLoop((type, val) =>
        {
            int end = dataUpgrade.GetValueData(type);
            if (cutover)
                val += end;
            else
                val -= end;

            upgrade.SetValueData(type, val);
        }, upgrade);
    }

    private SkillData GetSpecialSkill(int level)
    {
        List<SkillData> skillList = DataManager.GetSkillData().GetSkill(SkillClass.C);
        int count = skillList.Count;
        if (count == 0)
            return null;

        // Random.Range with integers excludes the upper bound, so any index from 0 to count minus
        // 1 can be drawn.
        return new SkillData(skillList[Random.Range(0, count)], level);
    }

    public void SpecialEquipment()
    {
        // A weapon becomes special only once. StrengthenNumber 20 adds 60 to each nonzero Upgrade
        // value, and level 4 matches 20 divided by 5. No skill is added when no C skill exists.
        if (Special || Type != EquipmentType.Weapon)
            return;

        Special = true;

        StrengthenNumber = 20;
        ReplyOriValue();
        StrengthenUp();

        SkillData skilldata = GetSpecialSkill(4);

        if (skilldata != null)
            AddSkillData(skilldata, false, true);
    }

    public void SetData(EquipmentData data)
    {
        SetData(data, data.SkillData);
    }

    public void SetData(EquipmentData data, SkillData[] skillData, int strengthenNumber = -1, int strengthenMax = -1, int strengthen = -1)
    {
        // Copies identity, display fields and every value type from data. Each upgrade field takes
        // its argument unless the argument is -1, which means data's own value.
        Number = data.Number;
        ImageName = data.ImageName;
        IconName = data.IconName;

        Special = data.Special;
        SpecialSkillID = data.SpecialSkillID;

        SetName(data.OriName);
        SetSecondName(data.OriSecondName);
        Type = data.Type;
        AttackType = data.AttackType;
        Level = data.Level;

        Price = data.Price;

        ID = data.ID;

        for (int i = 0; i < (int)ValueType.Count; i++)
        {
            ValueType valType = (ValueType)i;
            ValueData valueData = data.GetValue(valType);
            ValueData.ValueForLoop((type, val) =>
            {
                GetValue(valType).SetValueData(type, val);
            }, valueData);
        }

        StrengthenNumber = strengthenNumber == -1 ? data.StrengthenNumber : strengthenNumber;
        // The cap is set before Strengthen so the count is checked against the new cap.
        StrengthenMax = strengthenMax == -1 ? data.StrengthenMax : strengthenMax;
        Strengthen = strengthen == -1 ? data.Strengthen : strengthen;

        if (skillData != null)
        {
            int count = skillData.Length;
            for (int i = 0; i < count; i++)
            {
                // Each slot is cleared before its add, and no Require is added because the Require
                // values copied above already stand. Slots past skillData's length keep what they
                // held.
                SkillData[i] = null;
                SkillSaveData[i] = SkillSave.Default;

                AddSkillData(skillData[i], false);
            }
        }
    }

    /// <summary> 융합 </summary>
    public bool Fusion(EquipmentData skillEquipment, bool typeC = false)
    {
        if (skillEquipment == null)
            return false;

        // Tries the first three SkillClass values in order and skips C unless typeC. The other
        // item's skill objects are stored directly, and true means at least one slot changed.
        var skillData = skillEquipment.SkillData;

        const int totalSkill = 3;
        int successCount = 0;

        for (int i = 0; i < totalSkill; i++)
        {
            SkillClass type = (SkillClass)i;
            if (type == SkillClass.C && !typeC)
                continue;

            if (Fusion(skillData[i], type))
                successCount++;
        }

        return successCount != 0;
    }

    private bool Fusion(SkillData fusionSkill, SkillClass type)
    {
        if (fusionSkill != null && !fusionSkill.IsNull)
        {
            int index = (int)type;
            SkillData skillData = SkillData[index];
            //Skill 있음.
            if (skillData != null && !skillData.IsNull)
            {
                //ID가 같으면.
                if (fusionSkill.ID == skillData.ID)
                {
                    //50레벨과 51레벨을 조합시
                    //현재 스킬은 [요구 : 50레벨] 이 요구하여 실행이 가능하여 스킬이 50레벨에 유지가 되지만,
                    //합성할 [51레벨] 스킬이 [요구 : 51레벨] 을 요구하여 실행이 불가능하여 만들수 없게 된다.
                    int level = fusionSkill.Level;
                    if (level < skillData.Level)
                    {
                        //합성불가.
                        return false;
                    }

                    SkillData fusion = new SkillData();
                    if (level > skillData.Level)
                    {
                        //높은 레벨로 교체
                        fusion.SetData(fusionSkill, level);
                    }
                    else if (level == skillData.Level)
                    {
                        //한 단계 높은 레벨로 영구히 증가.
                        fusion.SetData(fusionSkill, level + 1);
                    }
                    // Same ID: the result keeps the higher level or goes one above a tie, and the
                    // Require values are left unchanged.
                    AddSkillData(fusion, false);
                    return true;
                }
                else
                {
                    //교체.
                    RemoveSkillData(skillData);
                    // RemoveSkillData takes off the old skill's Require values, and the new one's
                    // are added below because AddSkillData adds none here.
                    AddSkillData(fusionSkill, false);

                    //요구 수치 상승.
                    RequireValueCutover(fusionSkill, true);

                    return true;
                }
            }
            else
            {
                //없으므로 장착시킨다.
                AddSkillData(fusionSkill, false);

                //요구 수치 상승.
                RequireValueCutover(fusionSkill, true);

                return true;
            }
        }

        return false;
    }

    #endregion Function
}


/// <summary>
/// Stored form of an owned item: the catalog ID plus the fields that vary per copy.
/// </summary>
[System.Serializable]
public struct EquipmentSave
{
    public string m_ID;

    public string m_SpecialSkillID;

    public int m_StrengthenNumber;

    public int m_Strengthen;
    public int m_StrengthenMax;

    public SkillSave[] m_SkillSave;

    public bool m_Special;

    public EquipmentSave SetData(EquipmentData data)
    {
        // A null item gives empty strings, zeros, a null skill array and false. The struct is
        // changed in place and a copy is returned; m_SkillSave takes the item's array itself.
        m_ID = data != null ? data.ID : string.Empty;

        m_StrengthenNumber = data != null ? data.StrengthenNumber : 0;
        m_Strengthen = data != null ? data.Strengthen : 0;
        m_StrengthenMax = data != null ? data.StrengthenMax : 0;

        m_SkillSave = data != null ? data.SkillSaveData : null;
        m_Special = data != null ? data.Special : false;
        m_SpecialSkillID = data != null ? data.SpecialSkillID : string.Empty;

        return this;
    }

    public EquipmentData GetEquipment()
    {
        EquipmentData data = null;
        // No ID, or an ID with no catalog object, gives null; otherwise a new item is built from
        // the catalog entry and this save.
        if (string.IsNullOrEmpty(m_ID))
            return data;

        ID id = DataManager.FindIDObject(m_ID);
        if (id != null)
            data = new EquipmentData((EquipmentData)id, this);

        return data;
    }

    /// <summary>
    /// Every field at its default: null strings and array, zero counts, false.
    /// </summary>
    public static readonly EquipmentSave Default = default(EquipmentSave);
}
