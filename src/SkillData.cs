/*
 * Holds one skill as an editable template and as a leveled instance, built on the Restrictions
 * base. The SetData overloads copy type, class, value and ID from a template and pick a level,
 * which is either fixed or drawn by GetRandomLevel. SetLevelValue then rebuilds the value tables
 * from the template found by ID, adding LevelValue for each level above 1. Clamping setters keep
 * the chance in 0..100 and the level range at or above 1 with min no greater than max.
 */
using UnityEngine;

[System.Serializable]
public class SkillData : Restrictions{
	[SerializeField]
	SkillType m_Type;
	[SerializeField]
	SkillClass m_SkillClass;
	[SerializeField]
	int m_Value;
	[SerializeField]
	private int m_LevelUpValue = 5;

	int m_LevelRangeMin = 1;
	int m_LevelRangeMax = 3;
	int m_Chance = 50;

	public SkillData () {
	}
	public SkillData (SkillData data) {
		SetData(data, true);
	}
	public SkillData (SkillData data, int levelRangeMin, int levelRangeMax, int chance) {
		// The level is fixed at 1. Max is set before min so that min is clamped against the new
		// max: with the defaults 1..3, asking for 4..5 would clamp min to 3 if min were set first.
		SetData(data, 1);
		LevelRangeMax = levelRangeMax;
		LevelRangeMin = levelRangeMin;
		Chance = chance;
	}
	public SkillData (SkillData data, int level) {
		SetData(data, level);
	}
	//随即抓取技能data的等级来设定本身等级
	public SkillData (SkillData data, bool randomLevel) {
		SetData(data, randomLevel);
	}
	public void SetData(SkillData data, bool randomLevel) {
		if (randomLevel) {
			Level = data.GetRandomLevel;
		} else {
			Level = data.Level;
		}
		SetData(data);
	}


	public void SetData(SkillData data, int level) {
		if (level > 0) {
			Level = level;
		}
		SetData(data);
	}
	/// <summary>
	/// Type is assigned before TypeValue because the Type setter resets the upgrade values and
	/// writes 1. SetLevelValue runs last and needs ID to resolve through FindSkill.
	/// </summary>
	void SetData(SkillData data) {
		SetName(data.OriName);
		Type = data.Type;
		TypeValue = data.TypeValue;
		SkillClass = data.SkillClass;
		LevelValue = data.LevelValue;
		ID = data.ID;
		SetLevelValue();
	}
	public void SetLevelValue () {
		// For example, LevelValue 5 at Level 3 gives 5 × 2 = 10.
		int addVal = LevelValue * (Level - 1);
		SkillData srcData = FindSkill(this.ID);
		for (int vCount = 0, vLength = (int)ValueType.Count; vCount < vLength; vCount++) {
			ValueType valueType = (ValueType)vCount;
			ValueData valueData = GetValue(valueType);
			valueData.ResetValue();

			ValueData copyValueData = srcData.GetValue(valueType);
			ValueData.ValueForLoop(type => {
				int value = copyValueData.GetValueData(type);
				// Only non-zero Upgrade entries grow with the level, so stats the template leaves
				// at zero stay zero.
				if (value != 0 && valueType == ValueType.Upgrade)
				{
				    value += addVal;
				}
				valueData.SetValueData(type, value);
			});
		}
		if (UseValue) {
			int value = srcData.TypeValue;
			// The bonus pushes the value away from zero. A template value of 8 with a bonus of 10
			// becomes 18, while −4 becomes −14, and 0 also becomes −10.
			if (value > 0) {
				value += addVal;
			} else {
				value += -addVal;
			}
			TypeValue = value;
		}
	}

	public static SkillData FindSkill (string id) {
		ID data = DataManager.FindIDObject(id);
		SkillData copyData = null;
		if (data != null) {
			copyData = (SkillData)data;
		}
		return copyData;
	}

	public bool IsNull {
		get {
			return string.IsNullOrEmpty(ID);
		}
	}
	public int Chance {
		get {
			return m_Chance;
		}
		set {
			m_Chance = value;
			if (m_Chance < 0) {
				m_Chance = 0;
			} else if (m_Chance > 100) {
				m_Chance = 100;
			}
		}
	}
	public int LevelRangeMin {
		get {
			return m_LevelRangeMin;
		}
		set {
			m_LevelRangeMin = value;
			if (m_LevelRangeMin < 1) {
				m_LevelRangeMin = 1;
			} else if (m_LevelRangeMin > m_LevelRangeMax) {
				m_LevelRangeMin = m_LevelRangeMax;
			}
		}
	}
	public int LevelRangeMax {
		get {
			return m_LevelRangeMax;
		}
		set {
			m_LevelRangeMax = value;
			if (m_LevelRangeMax < 1) {
				m_LevelRangeMax = 1;
			} else if (m_LevelRangeMax < m_LevelRangeMin) {
				m_LevelRangeMax = m_LevelRangeMin;
			}
		}
	}

	private ValueData UpgradeValueData {
		get {
			return GetValue(ValueType.Upgrade);
		}
	}
	private ValueData RequireValueData {
		get {
			return GetValue(ValueType.Require);
		}
	}
	public SkillType Type {
		get {
			return m_Type;
		}
		set {
			if (m_Type != value) {
				m_Type = value;
				UpgradeValueData.ResetValue();
				TypeValue = 1;
			}
		}
	}
	public SkillClass SkillClass {
		get {
			return m_SkillClass;
		}
		set {
			if (m_SkillClass != value) {
				// Count is ignored. A real change of class resets both the upgrade and the
				// requirement tables.
				if (value != SkillClass.Count) {
					m_SkillClass = value;
					UpgradeValueData.ResetValue();
					RequireValueData.ResetValue();
				}
			}
		}
	}

	bool UseValue {
		get {
			switch (m_Type) {
				case SkillType.Blood:
				case SkillType.Hatred:
				case SkillType.Critical:
				case SkillType.Luck:
				case SkillType.AddMagic:
				case SkillType.AddDex:
				case SkillType.HitBack:
				case SkillType.Sweep:
				case SkillType.Stun:
				case SkillType.Recovery:
				case SkillType.Shield:
				case SkillType.Revival:
				case SkillType.Batter:
				case SkillType.FirePower:
				case SkillType.Avoid:
				case SkillType.HeadShot:
					return true;
				default:
					return false;
			}
		}
	}

	public bool InitiativeSkill {
		get {
			switch (m_Type) {
				case SkillType.Blood:
				case SkillType.AddMagic:
				case SkillType.AddDex:
				case SkillType.HitBack:
				case SkillType.Sweep:
				case SkillType.Stun:
				case SkillType.Recovery:
				case SkillType.Shield:
				case SkillType.Revival:
				case SkillType.Batter:
				case SkillType.FirePower:
				case SkillType.Avoid:
				case SkillType.HeadShot:
					return true;
				default:
					return false;
			}
		}
	}
	public int TypeValue {
		get {
			// AllDef reads NearDef but writes all three defences. The types listed in UseValue
			// keep their number in m_Value. The rest cast their SkillType to a DefaultValueType
			// and store the value in the upgrade table.
			if (m_Type == SkillType.AllDef) {
				return UpgradeValueData.GetValueData(DefaultValueType.NearDef);
			} else if (UseValue) {
				return m_Value;
			} else if (m_Type != SkillType.Hatred){
				return UpgradeValueData.GetValueData((DefaultValueType)m_Type);
			}
			return 0;
		}
		set {
			if (m_Type == SkillType.AllDef) {
				UpgradeValueData.SetValueData(DefaultValueType.NearDef, value);
				UpgradeValueData.SetValueData(DefaultValueType.MagDef, value);
				UpgradeValueData.SetValueData(DefaultValueType.FarDef, value);
			} else if (UseValue) {
				m_Value = value;
			} else if (m_Type != SkillType.Hatred){
				UpgradeValueData.SetValueData((DefaultValueType)m_Type, value);
			}
		}
	}

	public int LevelValue {
		get {
			return m_LevelUpValue;
		}
		set {
			m_LevelUpValue = value;
			if (m_LevelUpValue < 1) {
				m_LevelUpValue = 1;
			}
		}
	}

	public int GetRandomLevel {
		get {
			RandomMachine mRm = FightingData.GetRandomMachine;
			mRm.Reset();
			FightingData fd = DataManager.GetFighting().GetFightingData;
			// Each level from min up to max plus the fight's Difficulty is added with weight (top
			// − level) × 10. With min 1, max 3 and Difficulty 0, the top is 4 and levels 1, 2 and
			// 3 weigh 30, 20 and 10, so lower levels come up more often. The shared machine is
			// reset before the entries are added, and one result is taken.
			for (int i = m_LevelRangeMax + 1 + fd.Difficulty, vCount = m_LevelRangeMin; vCount < i; vCount++) {
				int chance = i - vCount;
				chance *= 10;
				mRm.Add(vCount, chance);
			}
			return (int)mRm.Get(1, RandomMachine.Type.Normal)[0];
		}
	}
}
