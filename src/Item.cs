/*
 * Read-only item or equipment data: identity, count, strengthening, price, skills, drop type,
 * icon.
 */
using UnityEngine;

public interface Item
{
	string ID { get; }

	int Number { get; }

	string Name { get; }

	int StrengthenNumber { get; }

	int Price { get; }

	DropType GetDropType { get; }

	string SkillA { get; }

	string SkillB { get; }

	string IconName { get; }

	Texture IconTexture { get; }
}
