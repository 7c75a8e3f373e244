/*
 * Serializable structs store skills by ID alone and rebuild them from the template found through
 * DataManager. SkillSave keeps an exact level, and SkillLevelAndChance keeps a level range and a
 * chance.
 */
using UnityEngine;
[System.Serializable]
public struct SkillSave {
	public string m_ID;
	public int m_Level;

	public static readonly SkillSave Default = new SkillSave();

	public bool IsNull () {
		return string.IsNullOrEmpty(m_ID);
	}

	/// <summary>
	/// Being a struct, this updates the variable it is called on and also returns a copy of the
	/// result.
	/// </summary>
	public SkillSave SetData (SkillData data) {
		m_ID = data.ID;
		m_Level = data.Level;
		return this;
	}

	public void SetData (SkillSave data) {
		m_ID = data.m_ID;
		m_Level = data.m_Level;
	}

	public SkillData GetSkill () {
		SkillData skill = null;
		ID data = DataManager.FindIDObject(m_ID);
		if (data != null) {
			// Builds through the level constructor. A saved level of zero or less leaves Level
			// unassigned there. The result is null when the ID no longer resolves.
			skill = new SkillData((SkillData)data, m_Level);
		}
		return skill;
	}
}

[System.Serializable]
public struct SkillLevelAndChance {
	public string m_ID;
	public int m_LevelRangeMin;
	public int m_LevelRangeMax;
	public int m_Chance;

	public static readonly SkillLevelAndChance Default = new SkillLevelAndChance();

	public SkillLevelAndChance SetData (SkillData data) {
		m_ID = data.ID;
		m_LevelRangeMin = data.LevelRangeMin;
		m_LevelRangeMax = data.LevelRangeMax;
		m_Chance = data.Chance;
		return this;
	}
	public SkillData GetSkill () {
		SkillData skill = null;
		ID data = DataManager.FindIDObject(m_ID);
		if (data != null) {
            // The rebuilt skill starts at level 1, and the saved range and chance go back through
            // SkillData's clamping setters.
            skill = new SkillData((SkillData)data, m_LevelRangeMin, m_LevelRangeMax, m_Chance);
		}
		return skill;
	}
}
