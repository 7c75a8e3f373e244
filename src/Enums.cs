/// <summary>
/// Shared enumerations for combat, stats, events, equipment, items, skills, textures, UI layers and
/// units, plus a parameterless delegate that returns a bool.
/// </summary>
public enum AttackType
{
	Near = 0,
	Mag = 1,
	Far = 2,
	IgnoreDef = 3
}

/// <summary>
/// Takes no arguments and returns a bool; what a true result means is left to the code that invokes
/// it.
/// </summary>
public delegate bool BreakUpdate();

public enum DefaultValueType
{
	Hp,
	Str,
	Int,
	Dex,
	Luk,
	NearDef,
	MagDef,
	FarDef,
	/// <summary>
	/// Count equals the number of members above it (8), so it can size per-stat arrays; new stats
	/// must go before it.
	/// </summary>
	Count
}

public enum DropType
{
	Item = 0,
	Equipment = 1
}

public enum EncounterType
{
    None = 0,		// 없음
    Enter = 1,		// 입장했음
    /// <summary>
    /// Event_Trap is fixed at 2, so the following members continue implicitly at 3 through 6.
    /// </summary>
    Event_Trap = 2,	// 함정 이벤트
    Event_Treasure,	// 보물 이벤트
    Event_Potion,	// 포션 이벤트
    Battle,         // 유닛 조우
    Leave,          // 퇴장함
}

public enum EquipmentRare
{
	White,
	Green,
	Blue,
	Orange,
	Red,
	Count
}

public enum EquipmentType
{
	Weapon,
	Armor,
	Accessory,
	Count
}

public enum ItemType
{
	Sell = 0,
	Fusion = 1,
	Strengthen = 2,
	DifficultyUp = 3,
	All = 4
}

public enum SkillClass
{
	A,
	B,
	C,
	Count
}

public enum SkillType
{
	Hp,
	Str,
	Int,
	Dex,
	Luk,
	NearDef,
	MagDef,
	FarDef,
	AllDef,
	Hatred,
	Blood,
	Critical,
	Luck,
	AddMagic,
	AddDex,
	HitBack,
	Sweep,
	Stun,
	Recovery,
	Shield,
	Revival,
	Batter,
	FirePower,
	Avoid,
	HeadShot
}

public enum Status
{
	Normal,
	Stun,
	Shield
}

public enum TextureType
{
	Mercenary = 0,
	Enemy = 1,
	Weapon = 2,
	Event = 3,
	Icon = 4
}

public enum UIEquipmentType
{
	Strengthen,
	Fusion,
	Replace,
	Sell
}

public enum UILayerType
{
    /// <summary>
    /// None sits at -1, outside the 0 to 5 range of real layers, and Count is set explicitly to 6.
    /// </summary>
    None = -1,
    Default = 0,
    Medium = 1,
    Top = 2,
    Guide = 3,
    Popup = 4,
    Block = 5,
    Count = 6
}

public enum UnitType
{
	Mercenary,
	Enemy
}

public enum ValueType
{
	Require,
	Upgrade,
	Count
}
