using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy encounter of a stage: the enemies met together, a level for each, the floors the
/// group can be met on and its weight in the draw. The enemies are copies of EnemyData records and
/// are matched back to that table by m_ID, so their drop, skill and image rows are found there.
/// m_Enemys, m_Level and m_LevelData are parallel lists.
/// </summary>
[Serializable]
public class EnemyGroup {
    /// <summary>
    /// 組合名稱: a localization key, shown in the battle log.
    /// </summary>
    [SerializeField]
    private string m_GroupName = string.Empty;

    [SerializeField]
    private List<UnitBase> m_Enemys = new List<UnitBase>();

    /// <summary>
    /// Level of each enemy, used with difficulty above 0: each step adds 2 and the row comes from
    /// the enemy table.
    /// </summary>
    [SerializeField]
    private List<int> m_Level = new List<int>();

    /// <summary>
    /// Level row of each enemy, used at difficulty 0; each must be the enemy table's row for the
    /// level at the same index in m_Level.
    /// </summary>
    [SerializeField]
    private List<LevelData> m_LevelData = new List<LevelData>();

    /// <summary>
    /// First and last floor (counted from 1) on which the group can appear.
    /// </summary>
    [SerializeField]
    private int m_FloorMin = 1;

    [SerializeField]
    private int m_FloorMax = 1;

    /// <summary>
    /// 出現權重: weight in the draw among the normal groups of a floor; a boss ignores it.
    /// </summary>
    [SerializeField]
    private int m_Probability = 10;

    /// <summary>
    /// A boss group is not drawn; it takes the last battle of every floor it covers.
    /// </summary>
    [SerializeField]
    private bool m_IsBoss = false;

    public string GroupName {
        get { return Localization.Get(m_GroupName, true); }
    }

    public List<UnitBase> GetEnemys {
        get { return m_Enemys; }
    }

    public List<int> GetLevel {
        get { return m_Level; }
    }

    public List<LevelData> GetLevelData {
        get { return m_LevelData; }
    }

    public int FloorMax {
        get { return m_FloorMax; }
    }

    public int Probability {
        get { return m_Probability; }
    }

    public bool IsBoss {
        get { return m_IsBoss; }
    }

    /// <summary>
    /// True when the floor (counted from 1) lies in the group's floor range.
    /// </summary>
    public bool NeedGenerate(int floor) {
        return floor >= m_FloorMin && floor <= m_FloorMax;
    }
}
