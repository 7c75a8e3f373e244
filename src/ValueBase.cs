/*
 * Unit stats contract: name, image, health, attributes, defenses, action cost, death flag; only
 * Status is settable.
 */
using System;

public interface ValueBase
{
	String Name { get; }

	String ImageName { get; }

	Status Status { get; set; }

	Int32 Hp { get; }

	Int32 MaxHp { get; }

	Int32 Str { get; }

	Int32 Int { get; }

	Int32 Dex { get; }

	Int32 Luk { get; }

	Int32 NearDef { get; }

	Int32 MagDef { get; }

	Int32 FarDef { get; }

	Int32 ActionCost { get; }

	Boolean IsDeath { get; }
}
