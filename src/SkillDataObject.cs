/*
 * A ScriptableObject loaded from Resources at "Skill/SkillData" and cached in a static field holds
 * the authored list of SkillData templates. GetSkill filters that list by class into one reused
 * buffer.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillDataObject : ScriptableObject {
	public static readonly string FolderName = "Skill";
	public static readonly string Path = FolderName + "/SkillData";
	static SkillDataObject instance = null;
	public static SkillDataObject Instance {
		get {
			if (instance == null) {
				instance = Resources.Load<SkillDataObject>(Path);
			}
			return instance;
		}
	}
	[SerializeField]
	List<SkillData> m_SkillData = new List<SkillData>();
	List<SkillData> m_TempSkill = new List<SkillData>(16);
	public List<SkillData> GetSkillData {
		get {
			return m_SkillData;
		}
	}
	public List<SkillData> GetSkill (SkillClass classType) {
		// The returned list is the same buffer on every call, so a caller must copy it before
		// calling GetSkill again.
		m_TempSkill.Clear();
		for (int vCount = 0, vLength = m_SkillData.Count; vCount < vLength; vCount++) {
			if (m_SkillData[vCount].SkillClass == classType) {
				m_TempSkill.Add(m_SkillData[vCount]);
			}
		}
		return m_TempSkill;
	}
	public void NewData () {
		SkillData mData = new SkillData();
		// A new entry starts with a value of 1 and gets a random ID from RandomId with "Skill".
		mData.TypeValue = 1;
		mData.RandomId("Skill", false);
		m_SkillData.Add(mData);
	}
	public void RemoveData (SkillData data) {
		if (data == null) {
			return;
		}
		if (m_SkillData.Contains(data)) {
			m_SkillData.Remove(data);
		}
	}
}
