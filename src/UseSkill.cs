/*
 * A value-type snapshot of a skill for use in combat. It holds the type, level, per-level step and
 * computed value, and marks HitBack and Avoid as passive.
 */
using UnityEngine;
public struct UseSkill {
	public SkillType m_SkillType;
	public UseType m_UseType;
	public int m_Level;
	public int m_LevelUpValue;
	public int m_Value;
	public string m_ID;

	public static readonly UseSkill Default = new UseSkill();

	public enum UseType {
		Initiative,
		Passive
	}

	public bool IsNull () {
		return string.IsNullOrEmpty(m_ID);
	}

	public void SetData (SkillData data, int level = -1) {
		m_SkillType = data.Type;
		// A level of -1 means the skill data's own Level is used.
		m_Level = (level == -1) ? data.Level : level;
		m_LevelUpValue = data.LevelValue;
		m_Value = data.TypeValue;
		m_ID = data.ID;

		SetLevelValue();

		if(m_SkillType == SkillType.HitBack || m_SkillType == SkillType.Avoid){
			m_UseType = UseType.Passive;
		}else{
			m_UseType = UseType.Initiative;
		}
	}

	public UseSkill AddLevel (int level) {
		m_Level += level;
		SetLevelValue();
		return this;
	}

	void SetLevelValue () {
		int addVal = m_LevelUpValue * (m_Level - 1);
		SkillData data = SkillData.FindSkill(m_ID);
		// The value is rebuilt from the template found by ID, not from the data passed to SetData.
		// For example, a template value of 20 with a step of 5 at level 4 gives 20 + 15 = 35.
		m_Value = data.TypeValue + addVal;
	}

}
