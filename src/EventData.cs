/*
 * Describes one map event whose Type decides whether it changes the stats of living mercenaries or
 * hands out an item from a weighted list. EventStart applies the effect and adds log lines: one
 * per living mercenary for a stat event, or one for the item. Its out parameters report the item
 * and the encounter kind. Asset file names are built from the prefab name plus a suffix chosen by
 * FileType. The setters clamp the delays and chance, and keep Value and the item list consistent
 * with Type.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventData : GenerateID
{
    public enum EventType
    {
        Hp,
        Str,
        Dex,
        Int,
        Luk,
        Def,
        Item
    }

    public enum FileType
    {
        MercenaryAni,
        MercenarySfx,
        EventAni,
        EventSfx
    }

    [SerializeField]
    private string m_Name = string.Empty;
    [SerializeField]
    private EventType m_Type;

    [SerializeField]
    private string m_Prefab = string.Empty;
    [SerializeField]
    private int m_Value = 5;
    [SerializeField]
    private int m_Chance = 20;

    /// <summary>
    /// Weighted reward entries used only by Item events; the Type setter clears the list for other
    /// types.
    /// </summary>
    [SerializeField]
    private List<EventItem> m_EventItem;

    [SerializeField]
    private bool m_TouchRemove = true;
    [SerializeField]
    private float m_TriggerDelay = 1f;
    [SerializeField]
    private float m_TriggerDistance;

    [SerializeField]
    private float m_SoundDelay;
    [SerializeField]
    private string m_SoundName = string.Empty;

    private const string m_Mercenary = "_Mercenary";
    private const string m_Event = "_Event";
    private const string m_Animation = "_Ani";
    private const string m_Sfx = "_Sfx";

    private const string m_MercenaryAni = m_Mercenary + m_Animation;
    private const string m_MercenarySfx = m_Mercenary + m_Sfx;
    private const string m_EventAni = m_Event + m_Animation;
    private const string m_EventSfx = m_Event + m_Sfx;

    /// <summary>
    /// Indexed by FileType, so the order here has to match the enum's order.
    /// </summary>
    private readonly string[] m_FileArray = new string[]
    {
        m_MercenaryAni,
        m_MercenarySfx,
        m_EventAni,
        m_EventSfx
    };

    public string Name
    {
        get { return Localization.Get(m_Name); }
    }

    public override string GetName
    {
        get
        {
            return Name;
        }
    }

    public string OriName
    {
        get { return m_Name; }
    }

    public void SetName(string name)
    {
        m_Name = name;
    }

    public string PrefabName
    {
        get { return m_Prefab; }
        set { m_Prefab = value; }
    }

    public string GetFile(FileType type)
    {
        string str = string.Empty;
        // An empty prefab name gives an empty file name; a prefab Chest with EventAni gives
        // Chest_Event_Ani.
        if (!string.IsNullOrEmpty(m_Prefab))
            str = m_Prefab + m_FileArray[(int)type];

        return str;
    }

    public float TriggerDelay
    {
        get { return m_TriggerDelay; }
        set
        {
            m_TriggerDelay = value;
            if (m_TriggerDelay < 0f)
                m_TriggerDelay = 0f;
        }
    }

    public float TriggerDistance
    {
        get { return m_TriggerDistance; }
        set { m_TriggerDistance = value; }
    }

    public bool TouchRemove
    {
        get { return m_TouchRemove; }
        set { m_TouchRemove = value; }
    }

    public float SoundDelay
    {
        get { return m_SoundDelay; }
        set
        {
            m_SoundDelay = value;
            if (m_SoundDelay < 0f)
                m_SoundDelay = 0f;
        }
    }

    public string SoundName
    {
        get { return m_SoundName; }
        set { m_SoundName = value; }
    }

    public EventType Type
    {
        get { return m_Type; }
        set
        {
            m_Type = value;
            // Leaving Item drops the item list, and choosing Item sets Value to 0.
            if (m_Type != EventType.Item)
                m_EventItem = null;
            else
                m_Value = 0;
        }
    }

    public int Value
    {
        get { return m_Value; }
        set
        {
            m_Value = value;
        }
    }

    public int Chance
    {
        get { return m_Chance; }
        set
        {
            m_Chance = value;
            // Values below 1 are stored as 1.
            if (m_Chance < 1)
                m_Chance = 1;
        }
    }

    public List<EventItem> ItemData
    {
        get { return m_EventItem; }
    }

    public void AddItem(Item data)
    {
        if (data == null)
            return;

        // The list is created on first use, and only the item's ID is kept.
        if (m_EventItem == null)
            m_EventItem = new List<EventItem>();

        EventItem ei = new EventItem(data.ID);
        m_EventItem.Add(ei);
    }

    public void RemoveEventItem(EventItem data)
    {
        if (data == null || m_EventItem == null)
            return;

        if (m_EventItem.Contains(data))
            m_EventItem.Remove(data);
    }

    public void EventStart(Mercenary[] mercenary, int difficulty, List<string> logList, out Item item, out EncounterType encounterType)
    {
        item = null;
        encounterType = EncounterType.None;
        string log = string.Empty;

        int value = Value;
        // A positive Value raises or heals; zero or below lowers or damages.
        bool isUpgrade = value > 0;

        EventType type = Type;

        if (type != EventType.Item)
        {
            bool isTrap = false;

            int count = mercenary.Length;
            for (int i = 0; i < count; i++)
            {
                // Dead mercenaries get no effect and no log line.
                if (mercenary[i].IsDeath)
                    continue;

                string name = mercenary[i].Name;
                if (type == EventType.Hp)
                {
                    string hp = Localization.Get("Hp");
                    if (isUpgrade)
                    {
                        mercenary[i].RecoveryHp(value);
                        log +=
                            string.Format("{0}{1}{2}{3}", name, Localization.Get("Replied"), value, hp);
                    }
                    else
                    {
                        // The loss is a percentage of Hp, floored and ignoring defense: Hp 80 with
                        // Value -25 deals 20. OnDamage returns the damage actually taken, and 0
                        // logs an avoided trap.
                        float damage = mercenary[i].Hp * (-value * 0.01f);
                        damage = mercenary[i].OnDamage(AttackType.IgnoreDef, Mathf.FloorToInt(damage));

                        if (damage > 0)
                            log += string.Format("{0}{1}{2}{3}", name, Localization.Get("Decreased"), damage, hp);
                        else
                            log += string.Format("{0}{1}", name, Localization.Get("AvoidingSuccess"));

                        // Any damaging Hp event counts as a trap, even when every mercenary
                        // avoided it.
                        isTrap = true;
                    }
                }
                else if (type == EventType.Str || type == EventType.Int || type == EventType.Dex || type == EventType.Luk)
                {
                    string tname = Localization.Get(type.ToString());

                    // Value is added as is, so a negative Value lowers the stat.
                    if (type == EventType.Str)
                        mercenary[i].Str += value;
                    else if (type == EventType.Int)
                        mercenary[i].Int += value;
                    else if (type == EventType.Dex)
                        mercenary[i].Dex += value;
                    else if (type == EventType.Luk)
                        mercenary[i].Luk += value;

                    if (isUpgrade)
                        log += string.Format("{0}{1}{2}", name, tname, Localization.Get("Upgrade"));
                    else
                        log += string.Format("{0}{1}{2}", name, tname, Localization.Get("Reduce"));
                }
                else if (type == EventType.Def)
                {
                    log += string.Format("{0}{1}", name, Localization.Get("Defense"));
                    if (isUpgrade)
                        log += Localization.Get("Upgrade");
                    else
                        log += Localization.Get("Reduce");

                    mercenary[i].DefUp(value);
                }
                // The log is reset after each mercenary, so every living mercenary gets its own
                // line.
                logList.Add(log);
                log = string.Empty;
            }

            // Healing, stat and defense events all count as a potion encounter.
            if (isTrap)
                encounterType = EncounterType.Event_Trap;
            else
                encounterType = EncounterType.Event_Potion;
        }
        else if (ItemData != null)
        {
            // With a null item list the branch is skipped, leaving the item null and the encounter
            // None.
            item = GetIdData(difficulty);
            // A null item logs the Get text with no name after it.
            log = string.Format("{0}{1}", Localization.Get("Get"), (item != null) ? item.Name : string.Empty);
            logList.Add(log);
            encounterType = EncounterType.Event_Treasure;
        }
    }

    public Item GetIdData(int difficulty = 0)
    {
        if (ItemData == null)
            return null;

        // The RandomMachine is shared through FightingData, so it is reset before the items are
        // added with their Chance as weight.
        RandomMachine rm = FightingData.GetRandomMachine;
        rm.Reset();

        int count = ItemData.Count;
        for (int i = 0; i < count; i++)
            rm.Add(ItemData[i], ItemData[i].Chance);

        // One item is drawn.
        EventItem outputItem = (EventItem)rm.Get(1)[0];

        Item item = null;
        if (outputItem != null)
        {
            // An equipment item for the difficulty is tried first, and a plain item only when that
            // gives null.
            item = outputItem.GenerateEqui(difficulty);
            if (item == null)
                item = outputItem.GenerateItem();
        }

        return item;
    }
}
