/*
 * Serializable record of one expedition: stage, floor count, compiled log, mercenary status, time
 * data and encounter types set by SetData. It also holds one survival snapshot and one enemy image
 * list per recorded fight, added together. Mercenary images and weapon IDs, with a mark for
 * special weapons, are stored as strings. Textures and weapon transforms are rebuilt from these
 * strings on first request and cached in non-serialized fields. Time-based queries compare
 * DateTime.Now against the stored TimeData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FightingProcess
{
    [Serializable]
    private struct EnemyImage
    {
        /// <summary>
        /// Image names of one fight's enemies, in enemy order.
        /// </summary>
        public string[] m_ImageName;

        public int Length { get { return m_ImageName != null ? m_ImageName.Length : 0; } }

        /// <summary>
        /// Being a struct, it returns the changed copy; callers must assign the result, as
        /// SetEnemyImage does.
        /// </summary>
        public EnemyImage SetData(string[] enemyImageName)
        {
            m_ImageName = enemyImageName;
            return this;
        }

        public static readonly EnemyImage Default = new EnemyImage();
    }

    [Serializable]
    public struct MercenarySurvive
    {
        public enum Type
        {
            Survive,

            Death
        }

        /// <summary>
        /// One entry per mercenary for a single fight, in party order.
        /// </summary>
        public Type[] m_Survive;

        public MercenarySurvive SetData(Type[] survive)
        {
            m_Survive = survive;
            return this;
        }
        public static readonly MercenarySurvive Default = new MercenarySurvive();
    }
    /// <summary>
    /// 用來當作副本名的辨別
    /// </summary>
    [SerializeField]
    private string m_StageName = string.Empty;
    [SerializeField]
    private int m_Floor = 1;//第幾層
    [SerializeField]
    private string[] m_MercenaryImageName;
    [SerializeField]
    private List<EnemyImage> m_EnemyImageName = new List<EnemyImage>(64);
    /// <summary>
    /// Weapon ID per mercenary; special weapons carry SpecialMark appended, and mercenaries without
    /// a weapon have null.
    /// </summary>
    [SerializeField]
    private string[] m_WeaponID;
    /// <summary>
    /// Runtime caches, filled once on first request and not serialized.
    /// </summary>
    private Texture[] m_MercenaryTexture;
    private Texture[] m_WeaponTexture;
    private bool[] m_SpecialWeapon;
    private PaperDoll.TransformRecord[] m_WeaponTransform;
    private List<Texture> m_TempEnemyTexture = new List<Texture>(8);
    [SerializeField]
    private List<string> m_EventId = new List<string>(64);
    [SerializeField]
    private List<MercenarySurvive> m_MercenarySurvive = new List<MercenarySurvive>(64);
    [SerializeField]
    private string[] m_LogCompiled;
    [SerializeField]
    private string[] m_MercenaryStatus;
    [SerializeField]
    private TimeData[] m_TimeData;
    [SerializeField]
    private EncounterType[] m_EncounterType;

    /// <summary>
    /// 特殊裝備的標記
    /// </summary>
    private const string SpecialMark = "[S]";

    public void SetData(string stageName, int floor, string[] logCompiled, string[] mercenaryStatus,
        TimeData[] timeData, EncounterType[] encounterType)
    {
        m_StageName = stageName;
        m_Floor = floor;
        m_LogCompiled = logCompiled;
        m_MercenaryStatus = mercenaryStatus;
        m_TimeData = timeData;
        m_EncounterType = encounterType;
    }


    public string StageName { get { return m_StageName; } }

    public int Floor { get { return m_Floor; } }

    public string[] LogCompiled { get { return m_LogCompiled; } }

    public string[] MercenaryStatus { get { return m_MercenaryStatus; } }

    public TimeData[] TimeData { get { return m_TimeData; } }

    public bool ConfirmOverTime
    {
        // Over once the current time reaches the last TimeData entry, so at least one entry is
        // needed.
        get { return DateTime.Now >= m_TimeData[m_TimeData.Length - 1].Time; }
    }

    public EncounterType[] EncounterType { get { return m_EncounterType; } }

    /// <summary>
    /// 第幾個事件，傳回全域的index
    /// </summary>
    /// <param name="eventIndex"></param>
    /// <returns></returns>
    public int GetGlobalEventIndex(int eventIndex)
    {
        // Returns the encounter index of the event at position eventIndex among events only. With
        // [non-event, Event_Trap, non-event, Event_Potion], eventIndex 1 returns 3. Past the last
        // event it returns the last event's index, and 0 when there are none.
        int GlobalIndex = 0;
        int index = 0;
        for (int i = 0, count = m_EncounterType.Length; i < count; ++i)
        {
            EncounterType encounterType = m_EncounterType[i];
            if (IsEvent(encounterType))
            {
                GlobalIndex = i;
                ++index;
                if (index == eventIndex + 1)
                {
                    break;
                }
            }
        }
        return GlobalIndex;
    }

    public void SetMercenaryData(Mercenary[] mer)
    {
        int mercCount = mer.Length;
        m_MercenaryImageName = new string[mercCount];
        m_WeaponID = new string[mercCount];
        for (int i = 0; i < mercCount; ++i)
        {
            m_MercenaryImageName[i] = mer[i].ImageName;
            EquipmentData equipment = mer[i].GetEquipment(EquipmentType.Weapon);
            // Mercenaries with no weapon keep a null ID here, which IsSpecial leaves as it is.
            if (equipment != null && equipment.IsNull == false)
            {
                string id = equipment.ID;
                if (equipment.Special)
                {
                    // The mark travels inside the ID string; IsSpecial strips it again when
                    // textures or transforms are built.
                    id += SpecialMark;
                }
                m_WeaponID[i] = id;
            }
        }
    }

    public Texture[] GetMercenaryTexture()
    {
        // Built once per instance; a later SetMercenaryData does not rebuild it.
        if (m_MercenaryTexture == null)
        {
            int length = m_MercenaryImageName.Length;
            m_MercenaryTexture = new Texture[length];
            for (int i = 0; i < length; ++i)
            {
                m_MercenaryTexture[i] = DataManager.GetTexture(TextureType.Mercenary, m_MercenaryImageName[i]);
            }
        }
        return m_MercenaryTexture;
    }

    public Texture[] GetWeaponTexture(out bool[] specialWeapon)
    {
        if (m_WeaponTexture == null)
        {
            int length = m_WeaponID.Length;
            m_WeaponTexture = new Texture[length];
            m_SpecialWeapon = new bool[length];
            for (int i = 0; i < length; ++i)
            {
                string id = m_WeaponID[i];
                // The mark is stripped so the lookup uses the plain ID, and the flag goes into a
                // parallel array.
                bool special = IsSpecial(ref id);
                m_SpecialWeapon[i] = special;
                ID temp = DataManager.FindIDObject(id);
                // An ID with no match leaves a null texture, keeping slots aligned with mercenary
                // index.
                if (temp != null)
                {
                    EquipmentData equipment = (EquipmentData)temp;
                    m_WeaponTexture[i] = DataManager.GetTexture(TextureType.Weapon, equipment.ImageName);
                }
            }
        }
        // The same cached arrays are returned on every call.
        specialWeapon = m_SpecialWeapon;
        return m_WeaponTexture;
    }

    public PaperDoll.TransformRecord[] GetWeaponTransform()
    {
        if (m_WeaponTransform == null)
        {
            int length = m_WeaponID.Length;
            m_WeaponTransform = new PaperDoll.TransformRecord[length];
            for (int i = 0; i < length; ++i)
            {
                string id = m_WeaponID[i];
                // Only the stripping matters here; the flag is ignored.
                IsSpecial(ref id);
                m_WeaponTransform[i] = DataManager.GetPaperDoll().GetWeaponTransform(m_MercenaryImageName[i], id);
            }
        }
        return m_WeaponTransform;
    }

    private bool IsSpecial(ref string weaponID)
    {
        bool special = false;
        if (weaponID != null && weaponID.Contains(SpecialMark))
        {
            // Replace removes every occurrence of the mark.
            weaponID = weaponID.Replace(SpecialMark, string.Empty);
            special = true;
        }
        return special;
    }

    public int FightingCount()
    {
        // Number of fights recorded, one per SetEnemyImageMercenarySurvive call.
        return m_MercenarySurvive.Count;
    }

    public bool IsWin()
    {
        // Only the last recorded fight counts. The party wins unless every mercenary in it died;
        // a run with no fight is a win.
        if (m_MercenarySurvive.Count == 0)
        {
            return true;
        }
        MercenarySurvive.Type[] types = m_MercenarySurvive[m_MercenarySurvive.Count - 1].m_Survive;
        int count = types.Length;
        int totalDeath = 0;
        for (int i = 0; i < count; ++i)
        {
            if (types[i] == MercenarySurvive.Type.Death)
            {
                ++totalDeath;
            }
        }
        // [Death, Survive] is a win and [Death, Death] a loss. An empty party array gives 0 == 0
        // and so counts as a loss.
        return (count != totalDeath);
    }

    public void SetEnemyImageMercenarySurvive(Mercenary[] mer, Enemy[] ene)
    {
        // Appends to both per-fight lists, so the same index refers to the same fight in each.
        SetMercenarySurvive(mer);
        SetEnemyImage(ene);
    }

    private void SetMercenarySurvive(Mercenary[] mer)
    {
        int mercenaryCount = mer.Length;
        MercenarySurvive.Type[] type = new MercenarySurvive.Type[mercenaryCount];
        for (int i = 0; i < mercenaryCount; ++i)
        {
            type[i] = mer[i].IsDeath ? MercenarySurvive.Type.Death : MercenarySurvive.Type.Survive;
        }

        MercenarySurvive temp = MercenarySurvive.Default;
        temp = temp.SetData(type);
        m_MercenarySurvive.Add(temp);
    }
    public MercenarySurvive? GetMercenarySurvive(int index)
    {
        // Indexes past the last recorded fight give null.
        if (index > m_MercenarySurvive.Count - 1)
            return null;
        return m_MercenarySurvive[index];
    }

    private void SetEnemyImage(Enemy[] ene)
    {
        int enemyCount = ene.Length;
        string[] imageList = new string[enemyCount];
        for (int i = 0; i < enemyCount; ++i)
        {
            imageList[i] = ene[i].ImageName;
        }
        EnemyImage enemyImage = EnemyImage.Default;
        enemyImage = enemyImage.SetData(imageList);
        m_EnemyImageName.Add(enemyImage);
    }

    public List<Texture> GetEnemyTexture(int index)
    {
        int countTemp = m_EnemyImageName.Count;
        // Indexes past the end are clamped to the last recorded fight.
        if(index >= countTemp && countTemp != 0)
        {
            index = countTemp - 1;
        }
        // One list is reused and cleared on each call, so an earlier result changes too. Missing
        // textures are skipped, so positions may not match enemy order.
        m_TempEnemyTexture.Clear();
        for (int i = 0, length = m_EnemyImageName[index].Length; i < length; ++i)
        {
            string key = m_EnemyImageName[index].m_ImageName[i];
            Texture temp = DataManager.GetTexture(TextureType.Enemy, key);
            if (temp != null)
            {
                m_TempEnemyTexture.Add(temp);
            }
        }
        return m_TempEnemyTexture;
    }

    public void SetEventId(string eventId)
    {
        m_EventId.Add(eventId);
    }

    public EventData GetEventData(int index)
    {
        int length = m_EventId.Count;
        if (length == 0)
        {
            return null;
        }
        // Clamps to the last stored event; an ID with no match returns null.
        if (index >= length)
        {
            index = length - 1;
        }
        ID temp = DataManager.FindIDObject(m_EventId[index]);
        if (temp != null)
        {
            return (EventData)temp;
        }
        return null;
    }

    public int NowFloor(out bool isReturn)
    {
        // Steps forward from the first TimeData time by one stage length per floor and returns the
        // first floor whose end is at or after now, capped at m_Floor. With 1 h floors, 3 floors
        // and now at start + 1.5 h: floor 1 ends at +1 h, floor 2 at +2 h, so 2 is returned.
        TimeSpan temp = DataManager.GetStageData().StageTime(m_StageName);
        DateTime startTime = m_TimeData[0].Time;
        DateTime nowTime = DateTime.Now;
        int floor = 1;
        for (; floor < m_Floor; ++floor)
        {
            startTime += temp;
            if (startTime >= nowTime)
            {
                break;
            }
        }
        // Set once the current time reaches the last TimeData entry.
        isReturn = nowTime >= m_TimeData[m_TimeData.Length - 1].Time;
        return floor;
    }

    public static bool IsEvent(EncounterType type)
    {
        // Only trap, potion and treasure encounters count as events here.
        return type == global::EncounterType.Event_Trap || type == global::EncounterType.Event_Potion || type == global::EncounterType.Event_Treasure;
    }
}
