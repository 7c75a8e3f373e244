/*
 * Unit data asset for mercenaries or enemies, loaded once per UnitType from Resources and cached.
 * Units, drop data, skill saves and switch images are parallel lists matched by index. Every
 * per-unit lookup goes through UnitDataIndex, first by reference and then by ID through
 * DataManager. For enemies, NewData appends a row to each list to keep them aligned, while
 * mercenaries grow only the unit list. CopyUnit, RemoveData and the Set/Get pairs rely on that
 * alignment. In the level table, each row's index is also its level.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitDataObject : ScriptableObject {

    public static readonly string FolderName = "UnitData";
    public static readonly string MercenaryPath = FolderName + "/MercenaryData";
    public static readonly string EnemyPath = FolderName + "/EnemyData";
    [SerializeField] private List<UnitBase> m_UnitData = new List<UnitBase>();
    [SerializeField] private List<LevelData> m_LevelData = new List<LevelData>();
    [SerializeField] private List<DropData> m_DropData = new List<DropData>();
    [SerializeField] private List<SkillSave> m_SkillSave = new List<SkillSave>();
    [SerializeField] private List<SwitchImage> m_SwitchImage = new List<SwitchImage>();
    /// <summary>
    /// Two slots indexed by (int)UnitType, each filled on its first request.
    /// </summary>
    private static UnitDataObject[] instance = new UnitDataObject[2];

    public static UnitDataObject Instance(UnitType type) {
        if (instance[(int)type] == null) {
            instance[(int)type] = Resources.Load<UnitDataObject>(type == UnitType.Mercenary ? MercenaryPath : EnemyPath);
        }
        return instance[(int)type];
    }

    // 存取傭兵敵人 小兵 I/O
    public List<UnitBase> UnitData {
        get { return m_UnitData; }
    }

    public List<LevelData> LevelData {
        get { return m_LevelData; }
    }


    public UnitBase NewData(UnitType type) {
        UnitBase unitBase = null;
        if (type == UnitType.Mercenary) {
            unitBase = new Mercenary();
        } else {
            unitBase = new Enemy();
            //Enemy不能回傳與沒有的資料型態 實在不知道為什麼當初要用struct
            m_DropData.Add(new DropData(string.Empty));
            m_SkillSave.Add(SkillSave.Default);
            m_SwitchImage.Add(new SwitchImage());
        }
        unitBase.SetDefaultData();
        unitBase.RandomId(type.ToString(), false);
        m_UnitData.Add(unitBase);
        return unitBase;
    }

    public void CopyUnit(UnitType type, UnitBase unit) {
        if (unit == null) {
            return;
        }
        int index = UnitDataIndex(unit);
        if (index == -1) {
            return;
        }
        // The copy goes right after the original, so an original at index 2 puts the copy at 3.
        index++;
        UnitBase newUnit = NewData(type); // 上一行取得了下標
        newUnit.SetData(unit);
        newUnit.RandomId(type.ToString(), true);
        if (type == UnitType.Enemy) {
            DropData newDrop = GetDropData(newUnit);
            newDrop.SetData(GetDropData(unit));

            SkillSave skillSave = GetSkillData(newUnit).Value;
            skillSave.SetData(GetSkillData(unit).Value);

            SwitchImage switchImage = GetSwitchImage(newUnit);
            switchImage.SetData(GetSwitchImage(unit).GetContent);
            // NewData appended the new unit and its rows at the end; they come out before the
            // inserts at index, while the unit's index still points at its own rows.
            RemoveData(newUnit);
            m_DropData.Insert(index, newDrop);
            m_SkillSave.Insert(index, skillSave);
            m_SwitchImage.Insert(index, switchImage);
        } else {
            RemoveData(newUnit);
        }
        m_UnitData.Insert(index, newUnit);
    }

    public void RemoveData(UnitBase unit) {
        int index = UnitDataIndex(unit);
        if (index != -1) {
            m_UnitData.RemoveAt(index);
            // When the side lists are shorter than the unit list, as with mercenary units added by
            // NewData, RemoveAt throws and is caught. A throw on one list leaves the lists after
            // it untouched.
            try {
                m_DropData.RemoveAt(index);
                m_SkillSave.RemoveAt(index);
                m_SwitchImage.RemoveAt(index);
            } catch {
                Debug.Log("Skip removal of objects");
            }
        }
    }

    private int UnitDataIndex(UnitBase unit) {
        int index = -1;
        // Matches by reference first; otherwise looks the unit up by ID and finds that instance's
        // index.
        if (m_UnitData.Contains(unit)) {
            index = m_UnitData.IndexOf(unit);
        }
        if (index == -1) {
            var tableUnit = DataManager.FindIDObject(unit.ID);
            if (tableUnit != null) {
                index = m_UnitData.IndexOf((UnitBase)tableUnit);
            }
        }
        return index;
    }

    //Drop Data
    public bool SetDropData(UnitBase unit, DropData data) {
        int index = UnitDataIndex(unit);
        // Unknown units and null data leave the row as it was, and the method returns false.
        if (index != -1 && data != null) {
            m_DropData[index] = data;
            return true;
        }
        return false;
    }

    public DropData GetDropData(UnitBase unit) {
        int index = UnitDataIndex(unit);
        DropData data = null;
        if (index != -1) {
            data = m_DropData[index];
        }
        return data;
    }

    public void SetSkillData(UnitBase unit, SkillSave data) {
        int index = UnitDataIndex(unit);
        if (index != -1) {
            m_SkillSave[index] = data;
        }
    }

    public SkillSave? GetSkillData(UnitBase unit) {
        int index = UnitDataIndex(unit);
        SkillSave? save = null;
        if (index != -1) {
            save = m_SkillSave[index];
        }
        return save;
    }

    public SwitchImage GetSwitchImage(UnitBase unit) {
        int index = UnitDataIndex(unit);
        SwitchImage data = null;
        if (index != -1) {
            data = m_SwitchImage[index];
        }
        return data;
    }

    public void AddLevelData() {
        int levelMax = m_LevelData.Count;
        ValueData lastdata = null;
        if (levelMax > 0) {
            lastdata = m_LevelData[levelMax - 1];
        }
        LevelData data = new LevelData();
        // The new row's level is the current row count, so the first row is level 0 with LevelData
        // defaults. Each later value is the previous row's value plus one; with three rows, the
        // new row is level 3.
        data.Level = levelMax;
        if (lastdata != null) {
            ValueData.ValueForLoop((type) => {
                data.SetValueData(type, lastdata.GetValueData(type) + 1);
            });
        }
        m_LevelData.Add(data);
    }

    public void RemoveLevelData() {
        int levelMax = m_LevelData.Count;
        if (levelMax == 0) {
            return;
        }
        m_LevelData.RemoveAt(levelMax - 1);
    }

    public static LevelData FindEnemyLevelData(int level) {
        var list = Instance(UnitType.Enemy).m_LevelData;
        int levelMax = list.Count;
        // Levels above the table are clamped to the last row, so with 10 rows a level of 15 reads
        // row 9. With an empty table the index becomes -1 and indexing throws
        // ArgumentOutOfRangeException.
        if (level > levelMax - 1) {
            level = levelMax - 1;
        }
        return list[level];
    }
}
