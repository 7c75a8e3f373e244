/*
 * Static access point for game data, loaded assets, the save file and the fight scene object. Each
 * data-object getter returns that asset's Instance and logs an error when it is null, without
 * throwing. FindIDObject builds one ID lookup on its first call from unit types 0 and 1, every
 * equipment type, skills, events and items, and reads only from it afterwards. Textures, stage
 * prefabs and special-weapon effects are loaded from Resources under fixed folder prefixes, and
 * only successful loads are cached. Save data is created and filled from PlayerPrefs JSON on first
 * access, and Save writes it back.
 */
using System.Collections.Generic;
using UnityEngine;
using utls;

/// <summary>
/// 資料管理
/// </summary>
public class DataManager : Singleton<DataManager>
{
    /// <summary>
    /// Id資料
    /// </summary>
    private static Dictionary<string, ID> m_IdObject = null;

    /// <summary>
    /// 圖片資料
    /// </summary>
    private static Dictionary<string, Texture> m_TextureData = new Dictionary<string, Texture>(64);

    /// <summary>
    /// 圖片路徑
    /// </summary>
    private static readonly string m_TexturePath = "Texture/";

    /// <summary>
    /// 舞台資料
    /// </summary>
    private static Dictionary<string, GameObject> m_StagePrefabData = new Dictionary<string, GameObject>(16);

    /// <summary>
    /// 舞台路徑
    /// </summary>
    private static readonly string m_StagePrefabPath = "Scences/";

    /// <summary>
    /// 特殊武器的特效資料
    /// </summary>
    private static Dictionary<string, GameObject> m_SpecialWeaponSfxData = new Dictionary<string, GameObject>(16);

    /// <summary>
    /// 特殊武器的特效路徑
    /// </summary>
    private static readonly string m_SpecialWeaponSfxPath = "Sfx/";

    /// <summary>
    /// 戰鬥場景
    /// </summary>
    private static Fighting m_Fighting = null;

    /// <summary>
    /// 存檔資料
    /// </summary>
    private static SaveData m_SaveData = null;


    /// <summary>
    /// PlayerPrefs key under which Save stores the save data as JSON and LoadSave reads it back.
    /// </summary>
    private const string m_SaveKey = "SaveData";

    /// <summary>
    /// 取得單位資料物件
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static UnitDataObject GetUnitData(UnitType type)
    {
        var data = UnitDataObject.Instance(type);

        // A missing asset is only logged, and null is still returned to the caller.
        if (data == null)
        {
            Debug.LogError("Can't find UnitDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得舞台資料物件
    /// </summary>
    /// <returns></returns>
    public static StageDataObject GetStageData()
    {
        var data = StageDataObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find StageDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得裝備資料物件
    /// </summary>
    /// <returns></returns>
    public static EquipmentDataObject GetEquipmentData()
    {
        var data = EquipmentDataObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find EquipmentDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得技能資料物件
    /// </summary>
    /// <returns></returns>
    public static SkillDataObject GetSkillData()
    {
        var data = SkillDataObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find SkillDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得事件資料物件
    /// </summary>
    /// <returns></returns>
    public static EventDataObject GetEventData()
    {
        var data = EventDataObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find EventDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得語系資料物件
    /// </summary>
    /// <returns></returns>
    public static LanguageDataObject GetLanguageData()
    {
        var data = LanguageDataObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find LanguageDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得物品資料物件
    /// </summary>
    /// <returns></returns>
    public static ItemDataObject GetItemData()
    {
        var data = ItemDataObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find ItemDataObject");
        }

        return data;
    }

    /// <summary>
    /// 取得人型替身資料物件
    /// </summary>
    /// <returns></returns>
    public static PaperDollObject GetPaperDoll()
    {
        var data = PaperDollObject.Instance;

        if (data == null)
        {
            Debug.LogError("Can't find PaperDollObject");
        }

        return data;
    }

    /// <summary>
    /// 取得Id 物件
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ID FindIDObject(string id)
    {
        // The lookup is built once and never rebuilt, so entries added to the data lists after the
        // first call are not found.
        if (m_IdObject == null)
        {
            m_IdObject = new Dictionary<string, ID>(128);

            // Walks UnitType values 0 and 1 by number, so a new UnitType member is not indexed
            // unless this bound changes; EquipmentType values run up to Count.
            for (int i = 0; i < 2; i++)
            {
                AddIdObject(GetUnitData((UnitType)i).UnitData);
            }

            for (int i = 0; i < (int)EquipmentType.Count; i++)
            {
                var type = (EquipmentType)i;
                AddIdObject(GetEquipmentData().GetEquipmentData(type));
            }

            // Skills, events and items are added after units and equipment. On a repeated ID, the
            // entry added earlier keeps the slot.
            AddIdObject(GetSkillData().GetSkillData);
            AddIdObject(GetEventData().GetEventData);
            AddIdObject(GetItemData().GetItemData);
        }

        ID result = null;
        // A null or empty id returns null without a lookup, which also keeps Dictionary from
        // throwing on a null key.
        if (!string.IsNullOrEmpty(id))
        {
            m_IdObject.TryGetValue(id, out result);
        }

        return result;
    }

    /// <summary>
    /// 加入 Id 物件
    /// </summary>
    private static void AddIdObject<T>(List<T> list) where T : ID
    {
        // A null list is skipped, so a data object without a list adds nothing.
        if (list == null)
        {
            return;
        }

        for (int i = 0, j = list.Count; i < j; i++)
        {
            var data = list[i];
            // The first object with a given ID is kept. Later ones are logged and skipped, so Add
            // never throws on a duplicate key.
            if (m_IdObject.ContainsKey(data.ID))
            {
                Debug.LogWarning(string.Format("The object is repeated : {0} ID : {1}", data, data.ID));
                continue;
            }
            m_IdObject.Add(data.ID, data);
        }
    }

    /// <summary>
    /// 取得圖片路徑
    /// </summary>
    public static string TexturePath(TextureType type)
    {
        // The enum's name becomes the folder: TextureType.Icon gives "Texture/Icon/".
        return string.Format("{0}{1}/", m_TexturePath, type);
    }

    /// <summary>
    /// 取得圖片
    /// </summary>
    /// <param name="type"></param>
    /// <param name="textureName"></param>
    public static Texture GetTexture(TextureType type, string textureName)
    {
        Texture result = null;
        if (!string.IsNullOrEmpty(textureName))
        {
            // The cache key is the whole path, so two textures of the same name in different
            // TextureType folders keep their own entries.
            var path = TexturePath(type) + textureName;
            m_TextureData.TryGetValue(path, out result);
            // Only textures that load are cached. A missing name goes through Resources.Load again
            // and warns on every call.
            if (result == null)
            {
                result = Resources.Load<Texture>(path);

                if (result != null)
                {
                    m_TextureData.Add(path, result);
                }
                else
                {
                    Debug.LogWarning("Can't find images : " + path);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 取得舞台物件
    /// </summary>
    public static GameObject GetStagePrefab(string stageName)
    {
        GameObject result = null;
        // The stage name is mapped to a prefab name through the stage data. An empty prefab name
        // returns null.
        var prefabName = GetStageData().StagePrefabName(stageName);
        if (!string.IsNullOrEmpty(prefabName))
        {
            // The cache is keyed by prefab name, not stage name, so stages that share a prefab
            // share one loaded asset.
            m_StagePrefabData.TryGetValue(prefabName, out result);
            if (result == null)
            {
                var path = m_StagePrefabPath + prefabName;
                result = Resources.Load<GameObject>(path);
                if (result != null)
                {
                    m_StagePrefabData.Add(prefabName, result);
                }
                else
                {
                    Debug.LogWarning("Can't find stage : " + path);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 取得特殊武器的特效
    /// </summary>
    public static GameObject GetSpecialWeaponSfx(string textureName, GameObject parent)
    {
        GameObject source = null;
        // The cache is keyed by the bare name. For example, "Fire" is loaded from "Sfx/Fire_SFX".
        if (m_SpecialWeaponSfxData.ContainsKey(textureName))
        {
            source = m_SpecialWeaponSfxData[textureName];
        }
        else
        {
            var path = string.Format("{0}{1}_SFX", m_SpecialWeaponSfxPath, textureName);
            source = Resources.Load<GameObject>(path);
            if (source != null)
            {
                m_SpecialWeaponSfxData.Add(textureName, source);
            }
            else
            {
                Debug.LogWarning(string.Format("Can't find object : {0}", path));
            }

        }
        // The cached asset is only a template. Each call returns a new instance, created under
        // parent through NGUITools.AddChild, or without a parent when parent is null.
        GameObject result = null;
        if (source != null)
        {
            if (parent != null)
            {
                result = NGUITools.AddChild(parent, source);
            }
            else
            {
                result = GameObject.Instantiate(source);
            }
        }
        return result;
    }
    
    public static SaveData GetSaveData()
    {
        // The field is set before LoadSave runs, because LoadSave calls GetSaveData again. That
        // inner call then returns this instance instead of creating another one.
        if (m_SaveData == null)
        {
            m_SaveData = ScriptableObject.CreateInstance<SaveData>();
            LoadSave();
        }
        return m_SaveData;
    }

    /// <summary>
    /// 存檔
    /// </summary>
    public static void Save()
    {
        // Going through GetSaveData means a Save before any load first reads the stored data, so
        // those stored values are written back rather than empty defaults. PlayerPrefs.Save then
        // writes the prefs to disk.
        var savedata = JsonUtility.ToJson(GetSaveData());
        PlayerPrefs.SetString(m_SaveKey, savedata);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 讀取存檔
    /// </summary>
    private static bool LoadSave()
    {
        string save = string.Empty;
        if (PlayerPrefs.HasKey(m_SaveKey))
        {
            save = PlayerPrefs.GetString(m_SaveKey);
        }

        // A missing key or empty string returns false and leaves the freshly created defaults in
        // place.
        if (!string.IsNullOrEmpty(save))
        {
            // FromJsonOverwrite fills the existing instance, so references already handed out by
            // GetSaveData stay valid.
            JsonUtility.FromJsonOverwrite(save, GetSaveData());
            return true;
        }
        else
        {
            return false;
        }
    }

    public static Fighting GetFighting()
    {
        // The found object is cached. If none exists, the error is logged and the search runs
        // again on the next call. A destroyed object also compares as null under Unity's equality,
        // which triggers a new search.
        if (m_Fighting == null)
        {
            m_Fighting = GameObject.FindObjectOfType<Fighting>();
            if (m_Fighting == null)
            {
                Debug.LogError("Can't find Fighting");
            }
        }
        return m_Fighting;
    }
}
