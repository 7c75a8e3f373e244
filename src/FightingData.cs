/*
 * Builds one run through a stage. From a stage name, floor count and party, it rolls battle and
 * event counts per floor, draws weighted events and enemy groups, and spreads their times across
 * the stage's total length starting now. During play, callers read the front enemy group, name and
 * event, then remove them once used. Each combat round is SetActionCost then ActionCost, which
 * runs turns in ascending action cost. One static RandomMachine is shared by all instances and is
 * reset before each weighted draw, so one draw's weights never carry into the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 出兵紀錄的Data
/// </summary>
public class FightingData
{
    /// <summary>
    /// Shared by every instance; each user calls Reset and then Add before Get, so any later draw
    /// discards the weights of an earlier one.
    /// </summary>
    private static readonly RandomMachine m_RandomMachine = new RandomMachine();
    /// <summary>
    /// 戰鬥單位的行動順序
    /// </summary>
    private struct ActionOrder
    {
        public ValueBase m_Unit;

        /// <summary>
        /// Snapshot of the unit's ActionCost taken in SetActionCost; later changes to the unit do
        /// not reorder the current round.
        /// </summary>
        public int m_ActionCost;

        public void Reset()
        {
            m_Unit = null;
            m_ActionCost = 0;
        }

        /// <summary>
        /// Empty template; being a struct, each use is a separate copy.
        /// </summary>
        public static readonly ActionOrder Data = new ActionOrder();
    }

    private StageData m_StageData;

    private Mercenary[] m_Mercenary;

    /// <summary>
    /// Kept index-aligned with m_EnemyGroupName: entry i of both describes the same battle.
    /// </summary>
    private List<Enemy[]> m_Enemys;

    private List<string> m_EnemyGroupName;

    private List<DateTime> m_BattleTime;

    private List<EventData> m_EventData;

    private List<DateTime> m_EventTime;

    private DateTime m_NowTime;

    private DateTime m_FinishTime;

    /// <summary>
    /// Seconds given to each floor: the whole-second stage duration divided by the floor count.
    /// </summary>
    private int m_FloorInterval;

    private int m_Difficulty;

    private List<ActionOrder> m_ActionOrder = new List<ActionOrder>();

    public static RandomMachine GetRandomMachine { get { return m_RandomMachine; } }

    public DateTime NowTime { get { return m_NowTime; } }

    /// <summary>
    /// 戰鬥結束時間
    /// </summary>
    public DateTime FinishTime { get { return m_FinishTime; } }

    public List<DateTime> BattleTime { get { return m_BattleTime; } }

    public List<DateTime> EventTime { get { return m_EventTime; } }

    public int FloorSeconds { get { return m_FloorInterval; } }

    public Mercenary[] Mercenary { get { return m_Mercenary; } }

    /// <summary>
    /// Front of the battle queue; null once every group has been removed.
    /// </summary>
    public Enemy[] GetEnemyGroup { get { return m_Enemys.Count > 0 ? m_Enemys[0] : null; } }

    public EventData GetEventData { get { return m_EventData.Count > 0 ? m_EventData[0] : null; } }

    public string GetGroupName { get { return m_EnemyGroupName.Count > 0 ? m_EnemyGroupName[0] : string.Empty; } }

    public int Difficulty { get { return m_Difficulty; } }

    public FightingData()
    {

    }

    /// <summary>
    /// 移除已戰鬥過的敵人組合
    /// </summary>
    public void RemoveEnemy(Enemy[] enemy)
    {
        if (m_Enemys.Contains(enemy))
        {
            // The index is read before Remove so the name at the same position can be dropped,
            // keeping both lists aligned. Contains and IndexOf match the array by reference.
            int index = m_Enemys.IndexOf(enemy);
            m_Enemys.Remove(enemy);
            m_EnemyGroupName.RemoveAt(index);
        }
    }

    public void RemoveEvent(EventData data)
    {
        if (m_EventData.Contains(data))
        {
            m_EventData.Remove(data);
        }
    }

    /// <summary>
    /// 隨機出一名還沒死亡的傭兵
    /// </summary>
    /// <returns></returns>
    public Mercenary GetMercenary()
    {
        int mercenaryLength = m_Mercenary.Length;
        // With one mercenary it is returned directly, without the death check or a draw.
        if (mercenaryLength == 1)
        {
            return m_Mercenary[0];
        }
        m_RandomMachine.Reset();
        for (int i = 0; i < mercenaryLength; ++i)
        {
            if (m_Mercenary[i].IsDeath == false)
            {
                // Each living unit's Hatred is passed as its weight in the draw.
                m_RandomMachine.Add(m_Mercenary[i], m_Mercenary[i].Hatred);
            }
        }
        Mercenary result = null;
        var getArray = m_RandomMachine.Get(1, RandomMachine.Type.Normal);
        // When the draw returns nothing, null is returned.
        if (getArray.Length > 0)
        {
            result = (Mercenary)getArray[0];
        }
        return result;
    }
    /// <summary>
    /// 隨機出一名還沒死亡的敵人
    /// </summary>
    /// <returns></returns>
    public Enemy GetEnemy(Enemy[] enemyGroup)
    {
        int enemyLength = enemyGroup.Length;
        if (enemyLength == 1)
        {
            // As with mercenaries, a lone enemy is returned without a death check.
            return enemyGroup[0];
        }
        m_RandomMachine.Reset();
        for (int i = 0, count = enemyGroup.Length; i < count; ++i)
        {
            if (enemyGroup[i].IsDeath == false)
            {
                m_RandomMachine.Add(enemyGroup[i], enemyGroup[i].Hatred);
            }
        }
        Enemy result = null;
        var getArray = m_RandomMachine.Get(1, RandomMachine.Type.Normal);
        if (getArray.Length > 0)
        {
            result = (Enemy)getArray[0];
        }
        return result;
    }
    /// <summary>
    /// 重置出兵單位的行動值
    /// </summary>
    public void MercenaryCostReset()
    {
        for (int i = 0, count = m_Mercenary.Length; i < count; ++i)
        {
            m_Mercenary[i].ActionCostReset();
        }
    }

    public void SetActionCost(Enemy[] enemy)
    {
        // Cleared first so each call builds a fresh round from the current units.
        m_ActionOrder.Clear();
        ActionOrder Data = ActionOrder.Data;
        Action<ValueBase[]> Add = (ValueBase[] unit) =>
        {
            for (int i = 0, count = unit.Length; i < count; ++i)
            {
                // Data is a local struct copy and List.Add stores a copy, so reusing it across
                // iterations leaves earlier entries intact.
                Data.m_Unit = unit[i];
                Data.m_ActionCost = unit[i].ActionCost;
                // Every unit listed, dead or alive, gets its Status set back to Normal.
                unit[i].Status = Status.Normal;
                m_ActionOrder.Add(Data);
            }
        };
        // Enemies are added before mercenaries, and they act first when action costs tie.
        Add(enemy);
        Add(m_Mercenary);
        // Sorts ascending, so the unit with the lowest ActionCost acts first. List.Sort does not
        // keep equal elements in place, so a tie puts the enemy first itself.
        m_ActionOrder.Sort(
            (ActionOrder x, ActionOrder y) =>
            {
                int order = x.m_ActionCost.CompareTo(y.m_ActionCost);
                return order != 0 ? order : (y.m_Unit is Enemy).CompareTo(x.m_Unit is Enemy);
            }
        );
    }

    public void ActionCost(Action<UnitBase> enemyAction, Action<UnitBase> mercenaryAction,
        out bool enemyAlive, out bool mercenaryAlive)
    {
        // These flags come back false when every unit of that side is dead, and true otherwise.
        enemyAlive = mercenaryAlive = true;
        // Per-side totals are counted first so the turn loop can tell when it has met the last
        // dead unit of a side.
        int enemyTotal = 0, mercenaryTotal = 0;
        int enemyCount = 0, mercenaryCount = 0;
        int order_count = m_ActionOrder.Count;
        for (int i = 0; i < order_count; ++i)
        {
            ValueBase node = m_ActionOrder[i].m_Unit;
            if (node is Enemy)
            {
                ++enemyTotal;
            }
            else if (node is Mercenary)
            {
                ++mercenaryTotal;
            }
        }
        for (int i = 0; i < order_count; ++i)
        {
            ValueBase node = m_ActionOrder[i].m_Unit;
            if (node is Enemy)
            {
                if (node.IsDeath == true)
                {
                    ++enemyCount;
                    // Dead units are counted as they are met in order. When the last one of a side
                    // is reached, the loop stops, and any turns after it are skipped. Example:
                    // three enemies in order E1(dead), M1, E2(dead), E3(dead): M1 acts, then the
                    // loop stops at E3.
                    if (enemyTotal == enemyCount)
                    {
                        enemyAlive = false;
                        break;
                    }
                }
                else
                {
                    enemyAction((UnitBase)node);
                }
            }
            else if (node is Mercenary)
            {
                if (node.IsDeath)
                {
                    ++mercenaryCount;
                    if (mercenaryTotal == mercenaryCount)
                    {
                        mercenaryAlive = false;
                        break;
                    }
                }
                else
                {
                    mercenaryAction((UnitBase)node);
                }
            }
        }
        // A unit killed after its own turn is not counted above, so each side is looked at again
        // when the round ends: a side with no living unit left comes back false.
        enemyAlive = m_ActionOrder.Exists(x => x.m_Unit is Enemy && !x.m_Unit.IsDeath);
        mercenaryAlive = m_ActionOrder.Exists(x => x.m_Unit is Mercenary && !x.m_Unit.IsDeath);
    }
    #region 紀錄文

    public static string LogData(UnitBase unit)
    {
        // Yields "Name : hp/maxHp " with a trailing space.
        return string.Format("{0} : {1}/{2} ", unit.Name, unit.Hp, unit.MaxHp);
    }

    public static string LogData(Enemy enemy)
    {
        // Same as above with the level after the name, e.g. "Name lv:5 : 30/50 ".
        return string.Format("{0} lv:{1} : {2}/{3} ", enemy.Name, enemy.Level, enemy.Hp, enemy.MaxHp);
    }

    /// <summary>
    /// Each flag appends one part in order level, hp, exp. With all three set the result looks like
    /// "Name lv:3 : 20/40 Exp:10/100", since the exp part follows the hp part's trailing space
    /// directly.
    /// </summary>
    public static string LogData(Mercenary unit, bool useHp, bool useLevel, bool useExp)
    {
        string result = unit.Name;
        if (useLevel)
        {
            result += string.Format(" lv:{0}", unit.Level);
        }
        if (useHp)
        {
            result += string.Format(" : {0}/{1} ", unit.Hp, unit.MaxHp);
        }
        if (useExp)
        {
            result += string.Format("Exp:{0}/{1}", unit.Exp, unit.MaxExp);
        }
        return result;
    }
    #endregion

    public static string TimeConvert(DateTime time)
    {
        // No year and no zero padding: single-digit minutes or seconds print as one digit.
        return string.Format("{0}/{1} {2}:{3}:{4}", time.Month, time.Day, time.Hour, time.Minute, time.Second);
    }
    /// <summary>
    /// 設定資料
    /// </summary>
    /// <param name="stageName">關卡名稱</param>
    /// <param name="floor">關卡層數</param>
    /// <param name="mercenaryData">傭兵id</param>
    public bool SetData(string stageName, int floor, List<UnitBase> mercenaryData, List<EquipmentData[]> equipmentData)
    {
        // Rejects an empty stage name or party before any state is touched.
        if (string.IsNullOrEmpty(stageName) || mercenaryData == null || mercenaryData.Count == 0)
        {
            return false;
        }
        if (SetData(stageName, floor) == false)
        {
            return false;
        }
        m_Mercenary = new Mercenary[mercenaryData.Count];
        for (int i = 0; i < mercenaryData.Count; ++i)
        {
            Mercenary merc = new Mercenary();
            // equipmentData is read by the same index as mercenaryData, so it needs at least as
            // many entries. Equipment is applied before SetData.
            merc.SetEquipment(equipmentData[i]);
            merc.SetData(mercenaryData[i]);
            m_Mercenary[i] = merc;
        }
        return true;
    }

    public bool SetData(string stageName, int floor, int difficulty, List<Mercenary> mercenaryData)
    {
        if (string.IsNullOrEmpty(stageName) || mercenaryData == null || mercenaryData.Count == 0)
        {
            return false;
        }
        if (SetData(stageName, floor, difficulty) == false)
        {
            return false;
        }
        m_Mercenary = new Mercenary[mercenaryData.Count];
        for (int i = 0; i < mercenaryData.Count; ++i)
        {
            // Each entry becomes a new Mercenary filled through SetEquipment and SetData, instead
            // of storing the passed object.
            Mercenary merc = new Mercenary();
            merc.SetEquipment(mercenaryData[i].Equipment);
            merc.SetData(mercenaryData[i]);
            m_Mercenary[i] = merc;
        }
        return true;
    }

    /// <summary>
    /// Shared core of both public overloads. Difficulty 0, the default, uses each enemy group's own
    /// level data. A higher value shifts enemy levels up.
    /// </summary>
    private bool SetData(string stageName, int floor, int difficulty = 0)
    {
        m_Difficulty = difficulty;
        List<StageData> dataList = DataManager.GetStageData().m_StageData;
        m_StageData = null;
        foreach (StageData node in dataList)
        {
            if (node.StageName == stageName)
            {
                m_StageData = node;
                break;
            }
        }
        // If no stage name matches, m_StageData stays null, even after an earlier call on this
        // instance loaded a stage.
        if (m_StageData == null)
        {
            Debug.LogError("StageNameError : " + stageName);
            return false;
        }
        int battleTotal = 0, eventTotal = 0;
        // floor is expected to be at least 1: the per-floor seconds below are divided by it.
        int[] battleRange = new int[floor], eventRange = new int[floor];
        #region 計算
        for (int i = 0; i < floor; ++i)
        {
            // UnityEngine.Random.Range with ints excludes the maximum, hence the +1. With min 2
            // and max 4, a floor gets 2, 3 or 4 battles.
            int rand = UnityEngine.Random.Range(m_StageData.BattleRangeMin, m_StageData.BattleRangeMax + 1);
            battleTotal += rand;
            battleRange[i] = rand;
            // From 0 up to EventMaxNumber events per floor, both ends included.
            rand = UnityEngine.Random.Range(0, m_StageData.EventMaxNumber + 1);
            eventTotal += rand;
            eventRange[i] = rand;
        }
        #endregion
        #region 產生事件
        List<EventData> eventDatas = m_StageData.GetEventData;
        m_EventData = new List<EventData>(eventTotal);
        if (eventDatas.Count > 0)
        {
            m_RandomMachine.Reset();
            for (int i = 0, count = eventDatas.Count; i < count; ++i)
            {
                // Events are weighted by Chance; each of the eventTotal events is a separate
                // one-item draw from this pool.
                m_RandomMachine.Add(eventDatas[i], eventDatas[i].Chance);
            }
            for (int i = 0; i < eventTotal; ++i)
            {
                m_EventData.Add((EventData)m_RandomMachine.Get(1, RandomMachine.Type.Normal)[0]);
            }
        }
        else
        {
            // With no stage events the list stays empty, while the event times below are still
            // generated from eventRange.
            Debug.LogError("EventData is null!");
        }
        #endregion
        #region 產生遭遇組合
        var enemyData = DataManager.GetUnitData(UnitType.Enemy);
        m_Enemys = new List<Enemy[]>(battleTotal);
        m_EnemyGroupName = new List<string>(battleTotal);
        List<EnemyGroup> enemyGroups = m_StageData.GetEnemyGroup;
        for (int floorCount = 0; floorCount < floor; ++floorCount)
        {
            int count = battleRange[floorCount];
            // The pool is rebuilt per floor because NeedGenerate decides eligibility by the
            // 1-based floor number.
            m_RandomMachine.Reset();
            EnemyGroup bossGroup = null;
            for (int enemyGroupCount = 0, enemyGroupsCount = enemyGroups.Count; enemyGroupCount < enemyGroupsCount; ++enemyGroupCount)
            {
                if (enemyGroups[enemyGroupCount].NeedGenerate(floorCount + 1))
                {
                    if (enemyGroups[enemyGroupCount].IsBoss)
                    {
                        // Bosses stay out of the weighted pool; if several qualify for one floor,
                        // the last one checked is used.
                        bossGroup = enemyGroups[enemyGroupCount];
                    }
                    else
                    {
                        m_RandomMachine.Add(enemyGroups[enemyGroupCount], enemyGroups[enemyGroupCount].Probability);
                    }
                }
            }
            var enemyGroupObject = m_RandomMachine.Get(count, RandomMachine.Type.Normal);
            // If no normal group is drawn for this floor (none qualifies, or it rolled no
            // battles), the floor has just its boss battle, or no battle without a boss.
            if (enemyGroupObject.Length == 0)
            {
                // battleRange is overwritten so the battle times below match the number of groups
                // actually added.
                battleRange[floorCount] = count = bossGroup != null ? 1 : 0;
            }
            for (int i = 0; i < count; ++i)
            {
                EnemyGroup enemyGroup = null;
                // The boss takes the last slot of the floor. With count 3 and a boss, two drawn
                // groups come first, then the boss. With no drawn group and a boss, count is 1 and
                // slot 0 is the boss.
                if (bossGroup != null && i == count - 1)
                {
                    enemyGroup = bossGroup;
                }
                else
                {
                    enemyGroup = (EnemyGroup)enemyGroupObject[i];
                }
                List<UnitBase> unitBase = enemyGroup.GetEnemys;
                List<LevelData> levelData = null;
                if (difficulty == 0)
                {
                    levelData = enemyGroup.GetLevelData;
                }
                else
                {
                    int countTemp = enemyGroup.GetLevel.Count;
                    levelData = new List<LevelData>(countTemp);
                    for (int j = 0; j < countTemp; j++)
                    {
                        // Each level rises by twice the difficulty, e.g. level 5 at difficulty 2
                        // becomes 9. GetLevel entry j pairs with enemy j.
                        int nowLevel = enemyGroup.GetLevel[j] + (difficulty * 2);
                        levelData.Add(UnitDataObject.FindEnemyLevelData(nowLevel));
                    }
                }
                Enemy[] groupEnemys = new Enemy[unitBase.Count];
                for (int j = 0, baseCount = unitBase.Count; j < baseCount; ++j)
                {
                    Enemy newEnemy = new Enemy();
                    // A unit whose saved skill is null keeps UseSkill.Default.
                    SkillSave skillSave = enemyData.GetSkillData(unitBase[j]).Value;
                    UseSkill useSkill = UseSkill.Default;
                    if (!skillSave.IsNull())
                    {
                        useSkill.SetData(SkillData.FindSkill(skillSave.m_ID), skillSave.m_Level);
                    }
                    newEnemy.SetData(unitBase[j], levelData[j], enemyData.GetDropData(unitBase[j]), useSkill);
                    // Enemies are numbered from 1 within their group.
                    newEnemy.SetNumber(j + 1);
                    SwitchImage swi = enemyData.GetSwitchImage(unitBase[j]);
                    if (swi.HaveSwitchImage)
                    {
                        // The switch entry is chosen by the new enemy's level; only non-empty name
                        // keys and image names override.
                        SwitchImage.SwitchImageContent node = swi.GetSwitchImage(newEnemy.Level);
                        if (node != null)
                        {
                            string nameKey = node.NameKey;
                            if (!string.IsNullOrEmpty(nameKey))
                            {
                                newEnemy.SetName(nameKey);
                            }
                            string imageName = node.ImageName;
                            if (!string.IsNullOrEmpty(imageName))
                            {
                                newEnemy.ImageName = imageName;
                            }
                        }
                    }
                    groupEnemys[j] = newEnemy;
                }
                m_Enemys.Add(groupEnemys);
                m_EnemyGroupName.Add(enemyGroup.GroupName);
                if (enemyGroup == bossGroup)
                {
                    // The boss always fills the final slot, so the floor ends with it.
                    break;
                }
            }
        }
        #endregion
        m_BattleTime = new List<DateTime>(battleTotal);
        m_EventTime = new List<DateTime>(eventTotal);
        TimeSpan finishTimeSpan = TimeSpan.Zero;
        for (int i = 0; i < floor; ++i)
        {
            // Total length is the stage length repeated once per floor.
            finishTimeSpan += m_StageData.GetStageLength;
        }

        m_NowTime = DateTime.Now;
        m_FinishTime = m_NowTime.Add(finishTimeSpan);
        // Whole seconds only; fractions are dropped. 1 h 30 min gives 5400, and with 3 floors,
        // 1800 per floor.
        int allSeconds = finishTimeSpan.Days * (24 * 60 * 60) + finishTimeSpan.Hours * (60 * 60) + finishTimeSpan.Minutes * (60) + finishTimeSpan.Seconds;
        m_FloorInterval = allSeconds / floor;
        DateTime tempTime = m_NowTime;
        // Battles on a floor are evenly spaced and the last one lands at the floor's end: 1800 s
        // with 3 battles gives +600, +1200, +1800. A floor with none still advances a full floor
        // so later floors stay aligned.
        for (int i = 0; i < battleRange.Length; ++i)
        {
            if (battleRange[i] == 0)
            {
                tempTime = tempTime.AddSeconds(m_FloorInterval);
                continue;
            }
            int interval = m_FloorInterval / battleRange[i];
            for (int j = 0; j < battleRange[i]; ++j)
            {
                tempTime = tempTime.AddSeconds(interval);
                m_BattleTime.Add(tempTime);
            }
        }
        tempTime = m_NowTime;
        for (int i = 0; i < eventRange.Length; ++i)
        {
            if (eventRange[i] == 0)
            {
                tempTime = tempTime.AddSeconds(m_FloorInterval);
                continue;
            }
            int interval = (m_FloorInterval / eventRange[i]);
            // Each event is jittered by up to a fifth of its spacing. Random.Range excludes the
            // maximum, so a 600 s spacing gives offsets from -120 to 119. Offsets accumulate
            // because tempTime carries forward.
            int fix = (interval / 5);
            for (int j = 0; j < eventRange[i]; ++j)
            {
                tempTime = tempTime.AddSeconds(interval + UnityEngine.Random.Range(-fix, fix));
                m_EventTime.Add(tempTime);
            }
        }
        // Leaves the shared machine empty after the last draw.
        m_RandomMachine.Reset();

        return true;
    }



}
