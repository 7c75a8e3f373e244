using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage table: one StageData per stage, in unlock order. Stages are looked up by their name,
/// which is also their localization key; the list index is the stage number that the save's
/// difficulty array and clear count use.
/// </summary>
public class StageDataObject : ScriptableObject {

    private static StageDataObject instance = null;

    public static readonly string FolderName = "Stage";
    public static readonly string Path = FolderName + "/StageData";

    /// <summary>
    /// Loaded lazily from Resources on first access; stays null if the asset is missing at Path.
    /// </summary>
    public static StageDataObject Instance {
        get {
            if (instance == null) {
                instance = Resources.Load<StageDataObject>(Path);
            }

            return instance;
        }
    }

    public List<StageData> m_StageData = new List<StageData>();

    public int StageCount {
        get { return m_StageData.Count; }
    }

    /// <summary>
    /// 關卡編號: the list index of the stage, or -1 when no stage has that name.
    /// </summary>
    public int StageNumber(string stageName) {
        for (int i = 0, length = m_StageData.Count; i < length; i++) {
            if (m_StageData[i].StageName == stageName) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Null when no stage has that name.
    /// </summary>
    private StageData FindStage(string stageName, out int stageIndex) {
        stageIndex = StageNumber(stageName);
        return stageIndex != -1 ? m_StageData[stageIndex] : null;
    }

    /// <summary>
    /// 舞台物件名稱: the prefab under "Scences/"; empty for an unknown stage.
    /// </summary>
    public string StagePrefabName(string stageName) {
        int stageIndex;
        StageData data = FindStage(stageName, out stageIndex);
        return data != null ? data.PrefabName : string.Empty;
    }

    /// <summary>
    /// 背景音樂名稱: empty for an unknown stage or a stage without music.
    /// </summary>
    public string StageBgmName(string stageName) {
        int stageIndex;
        StageData data = FindStage(stageName, out stageIndex);
        return data != null ? data.StageBgm : string.Empty;
    }

    /// <summary>
    /// 每層樓的探索時間: the length of one floor; zero for an unknown stage.
    /// </summary>
    public TimeSpan StageTime(string stageName) {
        int stageIndex;
        StageData data = FindStage(stageName, out stageIndex);
        return data != null ? data.GetStageLength : TimeSpan.Zero;
    }

    /// <summary>
    /// True when the floor is the stage's top floor (or above it). stageIndex is the stage number,
    /// -1 for an unknown stage, which is never at its top floor.
    /// </summary>
    public bool IsStageFloorMax(string stageName, int floor, out int stageIndex) {
        StageData data = FindStage(stageName, out stageIndex);
        if (data == null) {
            return false;
        }
        return floor >= data.GetMaxFloor();
    }

    /// <summary>
    /// How far into the stage the floor is, from 0 to 1: floor 2 of 4 gives 0.5. An unknown stage,
    /// or one without floors, gives 0.
    /// </summary>
    public float StageFloorProportion(string stageName, int floor, out int stageIndex) {
        StageData data = FindStage(stageName, out stageIndex);
        if (data == null) {
            return 0f;
        }
        int maxFloor = data.GetMaxFloor();
        if (maxFloor <= 0) {
            return 0f;
        }
        return Mathf.Clamp01((float)floor / maxFloor);
    }
}
