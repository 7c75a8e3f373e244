/*
 * Models a combat unit on top of ValueData's stat array: name, image, attack type, HP clamped to
 * MaxHp, critical and avoid chances, and a list of proc skills. Outgoing attacks come from
 * UseAttackType, which takes the stat that matches the attack type and may crit. Incoming hits go
 * through OnDamage, which may avoid the hit, subtracts the matching defence with a floor of 1, and
 * lowers Hp. Both paths end by rolling the skill list for one entry of the matching use type and
 * return it through the ref argument. Luk raises every crit and avoid chance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 기본 이름, 체력, 스탯
[Serializable]
public class UnitBase : ValueData, ValueBase
{
	[SerializeField] protected string m_Name = string.Empty;
	[SerializeField] string m_Image = string.Empty;
	[SerializeField] AttackType m_AttackType;

	/// <summary>
	/// Created lazily by AddInitiativeSkill; while it is null, InitiativeSkill rolls nothing.
	/// </summary>
	List<UseSkill> m_InitiativeSkill;

	Status m_Status;

	/// <summary>
	/// Starts at 50, and the setter never lets it fall below 5.
	/// </summary>
	int m_Hatred = 50;
	int m_ActionCost;
	int m_MaxHp;
	float m_CriticalStrikeChance = 0f;
	float m_AvoidChance = 0f;

	/// <summary>
	/// Weights that ConvertHp uses to turn the four base stats into a health total.
	/// </summary>
	const int ConvertStr = 5;
	const int ConvertInt = 3;
	const int ConvertDex = 4;
	const int ConvertLuk = 2;

	public UnitBase(){}
	public UnitBase(string name)
	{
		m_Name = name;
	}
	public UnitBase(UnitBase baseData)
	{
		SetData(baseData);
	}

	public virtual string Name {
		get {
			return Localization.Get(m_Name, true);
		}
	}
	public string OriName {
		get {
			return m_Name;
		}
	}
	public void SetName(string name)
	{
		m_Name = name;
	}

	public string ImageName {
		get {
			return m_Image;
		}
		set {
			m_Image = value;
		}
	}

	// 웨이브 생존자 및 주사위 몬스터들, 치료 아이템 대상 표기
	public Status Status {
		get {
			return m_Status;
		}
		set {
			m_Status = value;
		}
	}

	// 공격 종류
	public virtual AttackType AttackType {
		get {
			return m_AttackType;
		}
		set {
			// IgnoreDef is rejected here, so assigning it keeps the previous type; the type-less
			// OnDamage(int) uses it only as the damage type.
			if (value != AttackType.IgnoreDef) {
				m_AttackType = value;
			}	
		}
	}

	// 증오치
	public int Hatred {
		get {
			return m_Hatred;
		}
		protected set {
			m_Hatred = value;		
			if( m_Hatred <= 5 ) m_Hatred = 5;
		}
	}

	// 최대 체력
	public int MaxHp {
		get {
			return m_MaxHp;
		}
		protected set {
			m_MaxHp = value;
		}
	}

	// 최대 체력에 제한을 걸어 놓은 상태로 반환함.
	public override int Hp {
		get {
			return base.Hp;
		}
		protected set {
			// Clamped to 0..MaxHp before storing, so healing cannot exceed MaxHp and IsDeath can
			// test for exactly 0.
			int v = value;
			if (v <= 0) {
				v = 0;
			} else if (v > MaxHp) {
				v = MaxHp;
			}
			SetValueData(DefaultValueType.Hp, v);	
		}
	}

	// 행동력
	public int ActionCost {
		get {
			return m_ActionCost;
		}
	}

	// 크리티컬 확률
	protected float CriticalStrikeChance 
	{
		get {
			return m_CriticalStrikeChance;
		}
		set {
			m_CriticalStrikeChance = value;
			if( m_CriticalStrikeChance < 0f )
				m_CriticalStrikeChance = 0f;
			else if( m_CriticalStrikeChance > 100f )
				m_CriticalStrikeChance = 100f;
		}
	}

	// 회피 확률
	protected float AvoidChance
	{
		get{ 
			return m_AvoidChance; 
		}
		set {
			m_AvoidChance = value;
			if( m_AvoidChance < 0f )
				m_AvoidChance = 0f;
			else if( m_AvoidChance > 100f )
				m_AvoidChance = 100f;
		}
	}

	// 해당 오브젝트 이름
	public override string GetName {
		get {
			return Name;
		}
	}

	// 행동력 초기화
	public void ActionCostReset()
	{
		// Higher Dex gives a lower cost: Dex 10 gives 990.
		m_ActionCost = 1000 - GetValueData(DefaultValueType.Dex);
	}

	// 죽었니?
	public bool IsDeath {
		get {
			return Hp == 0;
		}
	}

	public virtual void SetData(UnitBase baseData)
	{
		// Stats are copied through SetValueData, which writes Hp directly without the MaxHp clamp.
		// AttackType goes through its setter, so an IgnoreDef source leaves this unit's type
		// unchanged.
		SetName(baseData.OriName);
		ID = baseData.ID;
		ImageName = baseData.ImageName;
		ValueForLoop(type => SetValueData(type, baseData.GetValueData(type)));
		AttackType = baseData.AttackType;
	}

	public void SetDefaultData()
	{
		// Replaces the array outright: Hp is 100, the four base stats are 10, and every other
		// value is 0.
		m_ValueData = new int[(int)DefaultValueType.Count];
		ValueForLoop(type => {
			int value;
			switch(type)
			{
			case DefaultValueType.Hp:	value = 100; break;
			case DefaultValueType.Str:	value = 10; break;
			case DefaultValueType.Int:	value = 10; break;
			case DefaultValueType.Dex:	value = 10; break;
			case DefaultValueType.Luk:	value = 10; break;
			default: value = 0;				break;
			}
			m_ValueData[(int)type] = value;
		});
	}


	public int ConvertHp()
	{
		// With the default stats of 10 each this gives 50 + 30 + 40 + 20 = 140.
		return (Str * ConvertStr) + (Int * ConvertInt) + (Dex * ConvertDex) + (Luk * ConvertLuk);
	}

	public static int ConvertHp(int[] value)
	{
		// An array of any length other than 5 yields 0.
		if (value.Length != 5)
		{
			return 0;
		}
		return value[(int)DefaultValueType.Str] * ConvertStr 
			+ value[(int)DefaultValueType.Int] * ConvertInt 
				+ value[(int)DefaultValueType.Dex] * ConvertDex 
				+ value[(int)DefaultValueType.Luk] * ConvertLuk;
	}

	public static int ConvertHp(int allValue)
	{
		// Works out to allValue * 14, so 10 gives 140.
		return (allValue * ConvertStr) + (allValue * ConvertInt) + (allValue * ConvertDex) + (allValue * ConvertLuk);
	}



	enum TriggerChanceType
	{
		Attack,
		Avoid,
	}
	bool TriggerChance (TriggerChanceType type) 
	{
		// Each point of Luk adds 0.3 percentage points to the type's own percentage. For example,
		// Luk 10 with a 5% crit chance gives 0.03 + 0.05 = 0.08, an 8% chance.
		float chance = (Luk* 0.3f* 0.01f) + ((type == TriggerChanceType.Attack) ? CriticalStrikeChance : AvoidChance) * 0.01f;
		return chance >= UnityEngine.Random.value;
	}

	public void RecoveryHp(int value)
	{
		// Goes through the clamping Hp setter, so recovery stops at MaxHp.
		Hp += value;
	}

	public void DefUp(int value)
	{
		NearDef += value;
		FarDef += value;
		MagDef += value;
	}

	public int OnDamage(int damage)
	{
		UseSkill? skill = null;
		// IgnoreDef matches no defence branch and canAvoid is false, so the full damage lands, at
		// least 1.
		return OnDamage(AttackType.IgnoreDef, damage, true, false, ref skill);
	}
	public int OnDamage(AttackType type, int damage)
	{
		UseSkill? skill = null;
		return OnDamage(type, damage, true, true, ref skill);
	}
	
	public virtual int OnDamage(AttackType type, int damage, bool apply, bool canAvoid, ref UseSkill? useSkill)
	{
		// A zero hit returns before the avoid roll and also skips the passive skill roll.
		if (damage == 0) {
			return 0;
		}

		// 회피
		if (TriggerChance(TriggerChanceType.Avoid) && canAvoid)
		{
			// The avoid roll runs before canAvoid is tested, so it uses up a random value even
			// when avoiding is not allowed.
			damage = 0;
		}

		// 방어 계산
		else
		{
			if (type == AttackType.Near) 
			{
				damage -= NearDef;
			}
			else if (type == AttackType.Mag) 
			{
				damage -= MagDef;
			}
			else if (type == AttackType.Far) 
			{
				damage -= FarDef;
			}
			// A hit that defence fully absorbs still deals 1.
			if (damage <= 0) {
				damage = 1;
			}
			// With apply false, the reduced damage is only computed and returned, not taken from
			// Hp.
			if (apply)
			{
				Hp -= damage;
			}		
		}
		// Runs for avoided hits too, so passive skills can trigger on a dodge.
		InitiativeSkill(UseSkill.UseType.Passive, ref useSkill);
		return damage;
	}

	public AttackType UseAttackType(out int damage)
	{
		UseSkill? skill = null;
		bool criticalStrike;
		return UseAttackType(out damage, out criticalStrike, ref skill);
	}
	
	public AttackType UseAttackType(out int damage, out bool criticalStrike)
	{
		UseSkill? skill = null;
		return UseAttackType(out damage, out criticalStrike, ref skill);
	}

	public virtual AttackType UseAttackType(out int damage, out bool criticalStrike, ref UseSkill? useSkill)
	{
		// IgnoreDef and any other type leave the base damage at 0.
		damage = 0;
		
		if (m_AttackType == AttackType.Near) 
		{
			damage = Str;
		} 
		else if (m_AttackType == AttackType.Mag) 
		{
			damage = Int;
		} 
		else if (m_AttackType == AttackType.Far) 
		{
			damage = Dex;
		}

		// 크리티컬
		criticalStrike = TriggerChance(TriggerChanceType.Attack);
		if( criticalStrike )
			damage = Mathf.FloorToInt(damage * 1.5f);

		InitiativeSkill(UseSkill.UseType.Initiative, ref useSkill);
		return m_AttackType;
	}

	protected void AddInitiativeSkill(SkillData skillData)
	{
		var list = m_InitiativeSkill;
		var use = UseSkill.Default;
		if( list == null )
		{
			list = m_InitiativeSkill = new List<UseSkill>();
			use.SetData(skillData, -1);
			list.Add(use);
		}
		else
		{
			var count = list.Count;
			for (int i = 0; i < count; ++i) 
			{
				if( list[i].m_ID == skillData.ID )
				{
					// UseSkill is a value type, so the leveled copy returned by AddLevel must be
					// written back into the list.
					list[i] = list[i].AddLevel(skillData.Level);
					break;
				}				
				else if( i == count - 1 )
				{
					use.SetData(skillData, -1);
					list.Add (use);
				}
			}
		}
	}

	/// <summary>
	/// Appends without checking, so the same skill can appear more than once.
	/// </summary>
	protected void AddInitiativeSkill(UseSkill useSkill)
	{
		var list = m_InitiativeSkill;
		if( list == null )
		{
			list = m_InitiativeSkill = new List<UseSkill>();
		}
		list.Add(useSkill);
	}

	void InitiativeSkill(UseSkill.UseType useType, ref UseSkill? skill)
	{
		var list = m_InitiativeSkill;
		if( list == null )
			return;
		for (int i = 0, len = list.Count; i < len; ++i) {
			if( list[i].m_UseType == useType )
			{
				// m_Value is a percentage: 25 gives a 25% roll for each matching entry.
				var chance = list[i].m_Value / 100f;
				if( chance >= UnityEngine.Random.value )
				{
					// The first matching entry that succeeds wins; if none succeeds, skill keeps
					// the caller's value.
					skill = list[i];
					break;
				}
			}
		}
	}
}
