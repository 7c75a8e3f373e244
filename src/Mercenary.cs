/*
 * Player-side unit that keeps contract time, growth values and equipment on top of UnitBase stats.
 * Level, loyalty, points, experience and the experience cap live in one int array indexed by
 * MercenaryValueType. Equipment is held twice: as serialized EquipmentSave slots, and as
 * EquipmentData rebuilt lazily from them on the first read of Equipment. SetData recomputes
 * derived stats through BasicSettings, which folds equipment upgrade values and passive skill
 * values into the stats. AddExp drives LevelUp, OnDamage halves loyalty on death, and the
 * CheckRequire pair and the AttackPower, DefValue, HpValue and LukValue helpers read equipped
 * items to judge requirements and show stats.
 */
using System;
using UnityEngine;

[Serializable]
public class Mercenary : UnitBase {
    /// <summary>
    /// Used as indexes into m_MercenaryValueData; Count is the array length, not a stored value.
    /// </summary>
    public enum MercenaryValueType {
        Level = 0, // 用兵等级
        Loyalty = 1, // 忠诚度
        Point = 2, //  可强化点 
        Exp = 3,
        MaxExp = 4,
        Count = 5,
    }

    private EquipmentData[] m_Equipment;
    
    [SerializeField] private bool m_Explore = false;
    /// <summary>
    /// Backing store for Level, Loyalty, Point, Exp and MaxExp, with one slot per
    /// MercenaryValueType below Count.
    /// </summary>
    [SerializeField] private int[] m_MercenaryValueData = new int[(int) MercenaryValueType.Count];
    /// <summary>
    /// One save slot per EquipmentType, indexed by (int)EquipmentType. Equipment rebuilds its cache
    /// from these slots, and every equipment change writes back into them.
    /// </summary>
    [SerializeField] private EquipmentSave[] m_EquipmentSave = new EquipmentSave[(int)EquipmentType.Count];
    [SerializeField] private TimeData m_ContractTime = new TimeData();

    /// <summary>
    /// Experience cap at level 1, and also the base of each LevelUp increase.
    /// </summary>
    private const int m_InitExp = 200;
    private const int m_LoyaltyLimit = 1000;
    private const int m_LoyaltyAdd = 50;
    private const int m_PointAdd = 3;

    public Mercenary() { }

    public Mercenary(UnitBase baseData, int day) {
        // Fresh arrays and contract time replace the ones from the field initializers before
        // SetData runs BasicSettings.
        m_MercenaryValueData = new int[(int)MercenaryValueType.Count];
        m_EquipmentSave = new EquipmentSave[(int)EquipmentType.Count];
        m_ContractTime = new TimeData();
        SetData(baseData);
        DateTime? time = null;
        // A day of 0 stores TimeData.TimeZero as the contract time. Any other value stores now
        // plus that many days, so 7 gives a week from now.
        if (day == 0) {
            time = TimeData.TimeZero;
        } else {
            time = DateTime.Now.AddDays(day);
        }

        m_ContractTime.SetTime(time.Value);
    }

    /// <summary>
    /// Template copy: it resets growth to level 1 with the initial cap and leaves Exp, Loyalty and
    /// Point as they were, then recomputes derived stats.
    /// </summary>
    public override void SetData(UnitBase baseData) {
        base.SetData(baseData);
        Level = 1;
        MaxExp = m_InitExp;
        BasicSettings();
    }

    public void SetData(Mercenary mercenary) {
        base.SetData(mercenary);
        // Level's setter skips values below 1, so a source level of 0 leaves this mercenary's
        // level unchanged.
        Level = mercenary.Level;
        MaxExp = mercenary.MaxExp;
        Exp = mercenary.Exp;
        Loyalty = mercenary.Loyalty;
        Point = mercenary.Point;
        BasicSettings();
    }

    /// <summary>
    /// 傭兵基本設置
    /// 暫時解決強化錯亂問題
    /// </summary>
    private void BasicSettings() {
        // Rebuilds derived stats. Hp comes from ConvertHp, and each defence from its matching base
        // stat: near from Str, magic from Int, far from Dex. Then each equipped item adds its
        // share. A weapon adds its upgrade value only to the stat of its own attack type and sets
        // AttackType. Armour and accessories add all three defences and Luk. Equipment skills
        // either add to Hatred or, if passive and non-critical, add their upgrade values to every
        // value type. Critical and initiative skills are handled by SetEquipment instead.
        SetValueData(DefaultValueType.Hp, ConvertHp());
        NearDef = Str;
        MagDef = Int;
        FarDef = Dex;
        //不打算取消傭兵的強化數據，所以每次設定都呼叫裝備那些數值
        for (int i = 0, length = Equipment.Length; i < length; i++) {
            var equi = Equipment[i];
            if (equi != null) {
                var upgradeValue = equi.GetValue(ValueType.Upgrade);
                switch (equi.Type) {
                    case EquipmentType.Weapon:
                        if (equi.AttackType == AttackType.Near) {
                            Str += upgradeValue.GetValueData(DefaultValueType.Str);
                        }
                        else if (equi.AttackType == AttackType.Mag) {
                            Int += upgradeValue.GetValueData(DefaultValueType.Int);
                        }
                        else if (equi.AttackType == AttackType.Far) {
                            Dex += upgradeValue.GetValueData(DefaultValueType.Dex);
                        }
                        AttackType = equi.AttackType;
                        break;
                    case EquipmentType.Armor:
                    case EquipmentType.Accessory:
                        NearDef += upgradeValue.GetValueData(DefaultValueType.NearDef);
                        MagDef += upgradeValue.GetValueData(DefaultValueType.MagDef);
                        FarDef += upgradeValue.GetValueData(DefaultValueType.FarDef);
                        Luk += upgradeValue.GetValueData(DefaultValueType.Luk);
                        break;
                }

                var skills = equi.SkillData;
                for (int j = 0, n = skills.Length; j < n; j++) {
                    var skill = skills[j];
                    if (skill == null) {
                        continue;
                    }
                    if (skill.Type == SkillType.Hatred) {
                        Hatred += skill.TypeValue;
                    }
                    else if (skill.Type != SkillType.Critical && !skill.InitiativeSkill) {
                        var valData = skill.GetValue(ValueType.Upgrade);
                        ValueData.ValueForLoop((type) => {
                            int value = GetValueData(type);
                            value += valData.GetValueData(type);
                            SetValueData(type, value);
                        });
                    }
                }
            }
        }

        // Taken after every addition, so MaxHp includes Hp gained from equipment and skills.
        MaxHp = Hp;
        ActionCostReset();
    }

    public Texture ImageTexture {
        get { return DataManager.GetTexture(TextureType.Mercenary, ImageName); }
    }

    public bool Explore {
        get { return m_Explore; }
        set { m_Explore = value; }
    }

    //Data
    public int Level {
        get { return GetMercenaryValueData(MercenaryValueType.Level); }
        private set {
            // Values below 1 are ignored, so the level never drops under 1 through this setter.
            if (value > 0) {
                SetMercenaryValueData(MercenaryValueType.Level, value);
            }
        }
    }

    public int Loyalty {
        get { return GetMercenaryValueData(MercenaryValueType.Loyalty); }
        private set {
            int newValue = value;
            // Capped above at m_LoyaltyLimit with no lower bound here, so 1030 is stored as 1000.
            if (newValue >= m_LoyaltyLimit) {
                newValue = m_LoyaltyLimit;
            }
            SetMercenaryValueData(MercenaryValueType.Loyalty, newValue);
        }
    }

    public int Point {
        get { return GetMercenaryValueData(MercenaryValueType.Point); }
        private set {
            SetMercenaryValueData(MercenaryValueType.Point, value);
        }
    }

    public int Exp {
        get { return GetMercenaryValueData(MercenaryValueType.Exp); }
        private set {
            SetMercenaryValueData(MercenaryValueType.Exp, value);
        }
    }

    public int MaxExp {
        get { return GetMercenaryValueData(MercenaryValueType.MaxExp); }
        private set {
            SetMercenaryValueData(MercenaryValueType.MaxExp, value);
        }
    }

    public DateTime ContractTime {
        get { return m_ContractTime.Time;}
    }

    //Equipment
    public EquipmentData[] Equipment {
        get {
            // Built once from the save slots on first read. SetEquipment, SwitchEquipment and
            // UpdateEquipmentSave then update both arrays, keeping the cache and the saves in
            // step.
            if (m_Equipment == null) {
                //加載存檔
                m_Equipment = new EquipmentData[(int)EquipmentType.Count];
                for (int i = 0, n = m_Equipment.Length; i < n; i++) {
                    var equi = m_EquipmentSave[i].GetEquipment();
                    if (equi != null) {
                        m_Equipment[i] = equi; 
                    }
                }
            }

            return m_Equipment;
        }
    }

    public bool Maturity {
        get { return m_ContractTime.Maturity; }
    }

    //This mercenary is explore or maturity can't dispatch
    public bool Actionable {
        get { return !Explore && !Maturity; }
    }

    /// <summary>
    /// Carries overflow through as many level-ups as it covers, and returns true if at least one
    /// happened. Example: Exp 0, MaxExp 200, gain 500. First 500-200 = 300 and level 2 with MaxExp
    /// 280; then 300-280 = 20 and level 3 with MaxExp 400; Exp ends at 20. A negative gain only
    /// lowers Exp.
    /// </summary>
    public bool AddExp(int exp) {
        int newExp = Exp + exp;
        if (newExp >= MaxExp) {
            while (newExp >= MaxExp) {
                newExp = newExp - MaxExp;
                LevelUp();
            }
            Exp = newExp;
            return true;
        } else {
            Exp = newExp;
            return false;
        }
    }

    public void SetLoyalty(int value) {
        Loyalty = value;
    }

    private void LevelUp() {
        Level++;
        // The cap grows by m_InitExp times the new level over 5, with integer division: level 2
        // adds 80 and level 3 adds 120.
        MaxExp += m_InitExp * Level / 5;
        Point += m_PointAdd;
        Loyalty += m_LoyaltyAdd;
        // Each level-up restores Hp to MaxHp.
        Hp = MaxHp;
    }

    public override int OnDamage(AttackType type, int damage, bool apply, bool canAvoid, ref UseSkill? useSkill) {
        int ori = base.OnDamage(type, damage, apply, canAvoid, ref useSkill);
        // Loyalty is halved by integer division after a hit that leaves the unit dead, so 301
        // becomes 150.
        if (IsDeath) {
            Loyalty = Loyalty / 2;
        }
        return ori;
    }

    public int GetMercenaryValueData(MercenaryValueType type) {
        // Every type reads 0 while the array is null; SetMercenaryValueData creates the array on
        // demand.
        return m_MercenaryValueData != null ? m_MercenaryValueData[(int)type] : 0;
    }

    public void SetMercenaryValueData(MercenaryValueType type, int value) {
        if (m_MercenaryValueData == null) {
            m_MercenaryValueData = new int[(int)MercenaryValueType.Count];
        }
        m_MercenaryValueData[(int)type] = value;
    }

    public void SetEquipment(EquipmentData[] datas) {
        int Length = (int)EquipmentType.Count;
        // Applies a full set in one call, so datas must have exactly one entry per EquipmentType
        // or nothing changes.
        if (datas == null || datas.Length != Length) {
            return;
        }
        for (int i = 0; i < Length; i++) {
            var data = datas[i];
            // Writes through the getter, so the save-backed cache is loaded before the slot is
            // replaced.
            Equipment[i] = data;
            m_EquipmentSave[i] = m_EquipmentSave[i].SetData(data);
            // Beyond filling both arrays, this adds every critical skill's TypeValue to the
            // current CriticalStrikeChance and registers initiative skills on the unit.
            if (data != null && !data.IsNull) {
                var skills = data.SkillData;
                for (int j = 0, n = skills.Length; j < n; j++) {
                    var skill = skills[j];
                    if (skill == null || skill.IsNull) {
                        continue;
                    }
                    if (skill.Type == SkillType.Critical) {
                        CriticalStrikeChance += skill.TypeValue;
                    }
                    else if (skill.InitiativeSkill) {
                        AddInitiativeSkill(skill);
                    }
                }
            }
        }
    }

    public EquipmentData GetEquipment(EquipmentType type) {
        return Equipment[(int)type];
    }

    /// <summary>
    /// Swaps one slot and returns what was there, mapping an IsNull placeholder to null. It adds no
    /// skill effects and does not rerun BasicSettings.
    /// </summary>
    public EquipmentData SwitchEquipment(EquipmentType type, EquipmentData data) {
        EquipmentData ori = Equipment[(int)type];
        int typeValue = (int)type;
        Equipment[typeValue] = data;
        m_EquipmentSave[typeValue] = m_EquipmentSave[typeValue].SetData(data);
        return ori == null ? null : (ori.IsNull ? null : ori);
    }

    public bool UpdateEquipmentSave(EquipmentData data) {
        // Re-saves only the first slot that holds data, after the item has changed in place.
        // Returns false if no slot holds it.
        for (int i = 0, length = Equipment.Length; i < length; i++) {
            if (Equipment[i] != null && Equipment[i] == data) {
                m_EquipmentSave[i] = m_EquipmentSave[i].SetData(data);
                return true;
            }
        }
        return false;
    }

    public void UsePoint(UsePoint usePoint) {
        // Adds the allotted amounts to the stats and deducts their total from Point, so Str 2 plus
        // Luk 1 costs 3.
        Str += usePoint.Str;
        Int += usePoint.Int;
        Dex += usePoint.Dex;
        Luk += usePoint.Luk;
        Point -= usePoint.Total();
    }

    /// <summary>
    ///  Value Str Int Dex Luk
    ///  0     1   2   3   4
    /// </summary>
    /// <param name="value"></param>
    public void UseValue(int[] value) {
        // Arrays of any other length are ignored. Index 0 is never applied; only the four stat
        // entries are added.
        if (value.Length != 5) {
            return;
        }
        Str += value[1];
        Int += value[2];
        Dex += value[3];
        Luk += value[4];
    }

    /// <summary>
    /// 使用此方法會返回一個值，為特殊武器還是一般武器
    /// </summary>
    /// <param name="weaponTexture"></param>
    /// <param name="isSpecial">是否為特殊武器 ， 反應斜射前取消傭兵狀況UI</param>
    /// <returns></returns>
    public bool GetWeaponTexture(out Texture weaponTexture, out PaperDoll.TransformRecord transformRecord, out bool isSpecial) {
        transformRecord = null;
        weaponTexture = null;
        isSpecial = false;
        // Returns true only when a weapon is equipped and its texture is found. isSpecial is set
        // whenever a weapon exists, even if the texture lookup fails, and transformRecord is
        // filled only on success.
        var weapon = GetEquipment(EquipmentType.Weapon);
        if (weapon != null) {
            isSpecial = weapon.Special;
            weaponTexture = DataManager.GetTexture(TextureType.Weapon, weapon.ImageName);
            if (weaponTexture != null) {
                var doll = DataManager.GetPaperDoll();
                transformRecord = doll.GetWeaponTransform(ImageName, weapon.ID);
                return true;
            }
        }
        return false;
    }

    public static bool CheckRequire(Mercenary mercenary, EquipmentData equipmentData) {
        // 傭兵等級小於裝備等級則直接不能裝備
        if (equipmentData == null || mercenary == null || mercenary.Level < equipmentData.Level) {
            return false;
        }
        // The level check has passed here; the cast selects the UnitBase overload for the stat
        // check.
        return CheckRequire((UnitBase)mercenary, equipmentData);
    }

    public static bool CheckRequire(UnitBase unitBase, EquipmentData equipmentData) {
        if (equipmentData == null || unitBase == null) {
            return false;
        }
        var value = equipmentData.GetValue(ValueType.Require);
        // Every DefaultValueType must meet the item's requirement. Str 12 against a requirement of
        // 15 fails at once, while equal values pass.
        for (int i = 0; i < (int)DefaultValueType.Count; i++) {
            var type = (DefaultValueType)i;
            int UB_Value = unitBase.GetValueData(type);
            int eq_value = value.GetValueData(type);
            if (UB_Value < eq_value) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    ///  提供功防排序用
    /// </summary>
    public AttackType AttackPower(out int power, out int extra) {
        // With no weapon this returns Near with both outputs 0. Otherwise power is the base stat
        // of the weapon's attack type plus the weapon's own upgrade value for that stat, and extra
        // sums matching skills from all equipped items.
        power = 0;
        extra = 0;
        var attackType = AttackType.Near;
        var weapon = GetEquipment(EquipmentType.Weapon);
        if (weapon != null) {
            attackType = weapon.AttackType;
            SkillType extraType = SkillType.Str;
            var upgradeValue = weapon.GetValue(ValueType.Upgrade);
            if (attackType == AttackType.Near) {
                power = Str + upgradeValue.Str;
                extraType = SkillType.Str;
            }
            else if (attackType == AttackType.Mag) {
                power = Int + upgradeValue.Int;
                extraType = SkillType.Int;
            }
            else if (attackType == AttackType.Far) {
                power = Dex + upgradeValue.Dex;
                extraType = SkillType.Dex;
            }
            extra = GetExtraValue(extraType);
        }
        return attackType;
    }
    // demo詞綴
    public int DefValue(DefaultValueType type, out int extra) {
        extra = 0;
        int result = 0;
        SkillType extraType = SkillType.Str;
        // The result is the base stat for the defence type plus the armour's upgrade for that
        // type; accessories are not counted. Any other type starts from 0, and its extra counts
        // Str skills. AllDef skills are always added to extra.
        if (type == DefaultValueType.NearDef) {
            result = Str;
            extraType = SkillType.NearDef;
        }else if (type == DefaultValueType.FarDef) {
            result = Dex;
            extraType = SkillType.FarDef;
        }else if(type == DefaultValueType.MagDef) {
            result = Int;
            extraType = SkillType.MagDef;
        }
        var armor = GetEquipment(EquipmentType.Armor);
        if (armor != null) {
            result += armor.GetValue(ValueType.Upgrade).GetValueData(type);
        }

        extra += GetExtraValue(extraType) + GetExtraValue(SkillType.AllDef);
        return result;
    }
    // demo詞綴
    public int HpValue(out int extra) {
        // Base Hp comes from ConvertHp, and extra is the sum of Hp skills on all equipped items.
        int result = ConvertHp();
        extra = GetExtraValue(SkillType.Hp);
        return result;
    }
    // demo詞綴
    public int LukValue() {
        return GetExtraValue(SkillType.Luk);
    }

    /// <summary>
    /// 獲取裝備上技能給定額外數值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private int GetExtraValue(SkillType type) {
        // Sums TypeValue over every non-null skill of the given type in all slots, so two Str +3
        // skills yield 6.
        int value = 0;
        for (int i = 0, length = Equipment.Length; i < length; i++) {
            var equi = Equipment[i];
            if (equi != null) {
               var skills = equi.SkillData;
               for (int j = 0, n = skills.Length; j < n; j++) {
                   var skill = skills[j];
                   if (skill == null) {
                       continue;
                   }
                   if (skill.Type == type) {
                       value += skill.TypeValue;
                   }
               }
            }
        }

        return value;
    }

}
