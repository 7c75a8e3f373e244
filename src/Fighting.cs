/*
 * Drives expeditions: on Start it fits the UI root to the screen, checks that the needed data
 * loaded, preloads language, save, UI pools and stage music, then opens the home page.
 * FightingStart validates the party through FightingData and then simulates the whole run at once,
 * stepping one second at a time from NowTime to FinishTime and resolving floor entries, events and
 * battles as their times pass. Log lines go into m_LogOriginal, with '>' entries ending segments,
 * while time and encounter lists grow alongside; results are packed into a SetOffLog, saved, and
 * the per-run fields cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Fighting : MonoBehaviour {

    /// <summary>
    /// Tells the log writer whether a skill line is written before or after the attack line it goes
    /// with.
    /// </summary>
    private enum DisplayBeforeAfter {
        Before,
        After
    }

    [SerializeField]
    private UIRoot m_UiRoot;

    // 手動指定
    private string m_StageName = string.Empty;    // 關卡
    private int m_Floor = 1;                      // 樓層
    // 自動指定
    private FightingData m_FightingData = new FightingData();
    // 計算結果
    private FightingProcess m_FightingProcess;
    /// <summary>
    /// Per-run results set by the private FightingStart, read when building the SetOffLog, and
    /// nulled by Clear.
    /// </summary>
    private Item[] m_DropData;
    private int[] m_TotalExp;
    private int[] m_GetLoyalty;
    // 戰鬥紀錄
    private List<string> m_LogOriginal = new List<string>(128);
    // 防呆
    private bool m_FightingIsOver;
    // 斷點符號
    private const char m_BreakPoint = '>';

    private static System.Action ez;

    /// <summary>
    /// Set during initialization to a child of the UI root named UIPool.
    /// </summary>
    private static GameObject m_Pool = null;
    public static GameObject PoolGameObject {
        get { return m_Pool; }
    }

    public FightingData GetFightingData {
        get { return m_FightingData; }
    }

    public string StageName {
        get {
            return m_StageName;
        }
        set {
            m_StageName = value;
        }
    }

    public int Floor {
        get {
            return m_Floor;
        }
        set {
            m_Floor = value;
            // Floors start at 1; zero or negative values are raised to 1.
            if (m_Floor < 1) {
                m_Floor = 1;
            }
        }
    }

    private void Start() {
        StartCoroutine(initialization());
    }

    private IEnumerator initialization() {
        float uiRootHeight = m_UiRoot.manualHeight;
        float uiRootWidth = m_UiRoot.manualWidth;
        float screenHeight = Screen.height;
        float screenWidth = Screen.width;
        // Compares height-to-width ratios rounded to three places; a screen relatively wider than
        // the design, such as 2048x1536 (1.333) against a 1280x720 design (1.778), switches the
        // root to fit height instead.
        double uiRootScale = System.Math.Round(uiRootHeight / uiRootWidth, 3);
        double screenScale = System.Math.Round(screenHeight / screenWidth, 3);
        if (screenScale < uiRootScale) {
            m_UiRoot.fitWidth = false;
            m_UiRoot.fitHeight = true;
        }

        var save = DataManager.GetSaveData();
        var audioManager = Singleton<AudioManager>.Instance;
        var language = DataManager.GetLanguageData();

        var stageData = DataManager.GetStageData();

        // If any of these tables, the save, the language data or the audio manager is missing, the
        // coroutine stops and the home page is never shown.
        if (DataManager.GetEquipmentData() == null || DataManager.GetEventData() == null || save == null || DataManager.GetSkillData() == null ||
            stageData == null || DataManager.GetUnitData(UnitType.Mercenary) == null || DataManager.GetUnitData(UnitType.Enemy) == null || language == null ||
            audioManager == null) {
            yield break;
        }
        // Each yield pushes the following step onto the next frame.
        yield return null;
        language.DefaultLanguage(false);
        yield return null;
        save.Preload();
        yield return null;

        // The UIPool child is created before the three GetPool preloads of 32 elements each.
        m_Pool = NGUITools.AddChild(m_UiRoot.gameObject);
        m_Pool.name = "UIPool";
        GetPool<UIEquipmentContent>.Preload(32);
        GetPool<UICombatRecordLog>.Preload(32);
        GetPool<UIFightingLog>.Preload(32);
        yield return null;

        // 音樂設置
        SettingData setting = save.GetSetting;
        audioManager.ApplyFromSetting(setting.Bgm, setting.Sound);

        // 預載 背景音效
        var stageDatas = stageData.m_StageData;
        // Only stages with a non-empty background music name are preloaded.
        for (int i = 0, max = stageDatas.Count; i < max; i++) {
            string bgm = stageDatas[i].StageBgm;
            if (!string.IsNullOrEmpty(bgm)) {
                audioManager.Preload(bgm, AudioManager.CategoryType.Background);
            }
        }
        yield return null;

        UIManager uiManager = Singleton<UIManager>.Instance;
        uiManager.ShowWindow<UIHomePageWindow>();
    }

    /// <summary>
    /// 開始探索
    /// </summary>
    public IEnumerator FightingStart(List<Mercenary> mercenary, string stageName, int floor, int difficulty, System.Action<System.Action> onFinish) {
        // Re-entry guard: the flag is true while a run is being computed and is reset on each
        // failure exit and at the end; a second call meanwhile ends at once.
        if (m_FightingIsOver) {
            yield break;
        }
        m_FightingIsOver = true;

        // 指定的數據
        StageName = stageName;
        Floor = floor;

        // 指定戰鬥時間
        var fightingData = m_FightingData;
        // If SetData rejects the stage, floor, difficulty or party, nothing is recorded or saved.
        if (!fightingData.SetData(m_StageName, m_Floor, difficulty, mercenary)) {
            Debug.LogError("FightingDataError");
            m_FightingIsOver = false;
            yield break;
        }

        // 開始戰鬥
        if (!FightingStart()) {
            Debug.LogWarning("Error");
            m_FightingIsOver = false;
            yield break;
        }

        // Built from the process, drop, exp and loyalty results of the simulation, so it has to be
        // created before Clear nulls those fields.
        var logRecords = new LogRecords(0, m_FightingProcess);
        var setOffLog = new SetOffLog(mercenary, fightingData.NowTime, fightingData.FinishTime, logRecords, m_DropData, m_TotalExp, m_GetLoyalty);

        var save = DataManager.GetSaveData();
        save.AddSetOffLog(setOffLog);

        // 冒險家 -> 探索
        for (int i = 0, max = mercenary.Count; i < max; i++) {
            mercenary[i].Explore = true;
        }

        // 清除
        if (Application.isPlaying) {
            Clear();
        }

        // 遊戲結束
        if (onFinish != null) {
            // The screen is blocked while onFinish runs; the callback handed to it opens the
            // fighting window with this run's SetOffLog and unblocks the screen whenever the
            // caller invokes it.
            UIBlockWindow.Switch(true);
            onFinish(() => {
                UIFightingWindow window = UIManager.Window<UIFightingWindow>();
                window.m_SetOffLogAction = () => {
                    return setOffLog;
                };
                Singleton<UIManager>.Instance.ShowWindow<UIFightingWindow>();
                UIBlockWindow.Switch(false);
            });
        }

        // 存檔
        DataManager.Save();
        // The save has already run right after onFinish returned, before the window callback if
        // the caller defers it.
        m_FightingIsOver = false;
    }

    /// <summary>
    /// 戰鬥開始
    /// </summary>
    private bool FightingStart() {
        // ------------- 宣告 -----------
        var fightingData = m_FightingData;

        // Needs a stage name and a party from SetData; otherwise the run is reported as failed.
        Mercenary[] mercenary = fightingData.Mercenary;
        if (string.IsNullOrEmpty(m_StageName) || mercenary == null) {
            return false;
        }

        // 冒險家 循環
        int mercenaryCount = mercenary.Length;
        // Calls the action for each mercenary with a flag that is false only for the last one, so
        // joined text gets no trailing separator.
        System.Action<System.Action<Mercenary, bool, int>> mercenaryForLoop = (action) => {
            for (int i = 0; i < mercenaryCount; i++) {
                action(mercenary[i], i < mercenaryCount - 1, i);
            }
        };

        // 記錄每一回合冒險家數值
        List<string> mercenaryStatus = new List<string>(32);

        // 記錄冒險家數值
        System.Action recordStatus = () => {
            // Snapshots every mercenary's state as one newline-joined entry; taken after each
            // floor entry, event, battle and the final result, these form the per-step status
            // table.
            string statusLog = string.Empty;
            mercenaryForLoop((mer, notLast, index) => {
                statusLog += FightingData.LogData(mer, true, true, true) + (notLast ? "\n" : string.Empty);
            });
            mercenaryStatus.Add(statusLog);
        };


        // ------------- 執行 -----------
        m_FightingProcess = new FightingProcess();
        m_FightingProcess.SetMercenaryData(mercenary);

        // Local counter for the floor entry messages, separate from the Floor property.
        int floor = 0;                                      // 樓層
        bool victory = true;                                // 戰鬥勝利
        System.DateTime nowTime = fightingData.NowTime;     // 時間
        System.DateTime finish = fightingData.FinishTime;   // 完成時間

        // 戰鬥結束後的資訊
        m_TotalExp = new int[mercenaryCount];
        m_GetLoyalty = new int[mercenaryCount];

        // 時間紀錄
        List<TimeData> timeData = new List<TimeData>(32);

        // 相遇事件 紀錄
        List<EncounterType> encounterType = new List<EncounterType>(32);

        // 掉落道具
        List<Item> dropData = new List<Item>(32);

        // Log
        string log = string.Empty;

        // One pass per simulated second, FinishTime included; the loop leaves early only when the
        // party loses a battle, so nowTime then marks the defeat.
        for (; nowTime <= finish; nowTime = nowTime.AddSeconds(1d)) {
            log = string.Empty;

            // 進入每個樓層
            if (nowTime > fightingData.NowTime.AddSeconds(fightingData.FloorSeconds * floor)) {
                // A new floor starts once nowTime passes NowTime plus FloorSeconds times floors
                // entered: with 60-second floors, floor 1 opens at +1s and floor 2 at +61s.
                log += string.Format("{0}{1}{2}", Localization.Get("Enter", true), floor + 1, Localization.Get("Floor", true));
                AddLog(ref log, timeData: timeData, time: nowTime);
                AddEncounterType(encounterType, EncounterType.Enter);

                recordStatus();
                floor++;
            }

            // 事件
            if (fightingData.EventTime.Count > 0 && nowTime >= fightingData.EventTime[0]) {
                // Only the head of EventTime is checked, so at most one event fires per second and
                // later times wait their turn; the head is removed even when no event data comes
                // back.
                EventData eventData = fightingData.GetEventData;
                if (eventData != null) {
                    log += string.Format("{0}{1}", Localization.Get("Encounter", true), eventData.Name);
                    EncounterType useType = EncounterType.None;
                    // The event runs inside AddLog, so whatever it writes to m_LogOriginal lands
                    // after the encounter line and before the segment break point.
                    AddLog(ref log, () => {
                        Item eventDrop;
                        eventData.EventStart(mercenary, fightingData.Difficulty, m_LogOriginal, out eventDrop, out useType);
                        if (eventDrop != null) {
                            dropData.Add(eventDrop);
                        }
                    }, timeData: timeData, time: nowTime);
                    AddEncounterType(encounterType, useType);

                    recordStatus();

                    m_FightingProcess.SetEventId(eventData.ID);
                    fightingData.RemoveEvent(eventData);
                }
                fightingData.EventTime.RemoveAt(0);
            }

            // 戰鬥
            if (fightingData.BattleTime.Count > 0 && nowTime >= fightingData.BattleTime[0]) {
                // As with events, only the head of BattleTime is checked, and it is removed even
                // when no enemy group is returned.
                Enemy[] enemys = fightingData.GetEnemyGroup;
                if (enemys != null) {

                    // 敵人 循環
                    int enemyCount = enemys.Length;
                    System.Action<System.Action<Enemy, bool, int>> enemyForLoop = (action) => {
                        for (int i = 0; i < enemyCount; i++) {
                            action(enemys[i], i < enemyCount - 1, i);
                        }
                    };

                    log += string.Format("{0} : [{1}]", Localization.Get("EncounterEnemy", true), fightingData.GetGroupName);
                    fightingData.RemoveEnemy(enemys);

                    // 戰鬥紀錄
                    bool enemyAlive = true;
                    bool mercenaryAlive = true;

                    // No break point here: the encounter line, a separator, both sides' stats and
                    // the whole exchange share one log segment.
                    AddLog(ref log, null, useSpace: false, useLine: true, timeData: timeData, time: nowTime);
                    AddEncounterType(encounterType, EncounterType.Battle);
                    log = string.Format("{0} : ", Localization.Get("Our", true));
                    AddLogNoSpace(ref log);

                    // 冒險家數值
                    mercenaryForLoop((mer, notLast, index) => {
                        log = FightingData.LogData(mer, true, true, false);
                        AddLogNoSpace(ref log, useLine: !notLast);
                    });

                    log = string.Format("{0} : ", Localization.Get("Other", true));
                    AddLogNoSpace(ref log);

                    // 敵人數值
                    enemyForLoop((ene, notLast, index) => {
                        log = FightingData.LogData(ene);
                        AddLogNoSpace(ref log, useLine: !notLast);
                    });

                    // 戰鬥途中
                    fightingData.SetActionCost(enemys);

                    // 紀錄
                    string skillLog;
                    DisplayBeforeAfter display;
                    bool isDeath;
                    // Writes an attack line and its skill line in the order the display value asks
                    // for; empty parts are skipped.
                    System.Action<string, string, DisplayBeforeAfter> addLog = (fight, skill, dis) => {
                        bool useSkill = !string.IsNullOrEmpty(skill);
                        if (useSkill && dis == DisplayBeforeAfter.Before) {
                            AddLogNoSpace(ref skill);
                        }
                        if (!string.IsNullOrEmpty(fight)) {
                            AddLogNoSpace(ref fight);
                        }
                        if (useSkill && dis == DisplayBeforeAfter.After) {
                            AddLogNoSpace(ref skill);
                        }
                    };

                    // 特殊狀態 檢查
                    System.Action<UnitBase> specialStatus = (unit) => {
                        // A stunned unit loses its turn and its status returns to Normal, so a
                        // stun costs exactly one action.
                        string statusLog = string.Format("{0}{1}", unit.Name, Localization.Get("StunStatus", true));
                        unit.Status = Status.Normal;
                        AddLogNoSpace(ref statusLog);
                    };

                    // 冒險家 攻擊
                    System.Action<UnitBase> attackMercenary = (unit) => {
                        // Handles attacks aimed at mercenaries; the unit passed in is the attacker
                        // and OnAttack picks the mercenary target. skillLog, display and isDeath
                        // are captured locals shared by both attack lambdas, filled by OnAttack
                        // before each use.
                        if (unit.Status != Status.Stun) {
                            string mercenaryLog = OnAttack(UnitType.Mercenary, out skillLog, out display, out isDeath, unit, enemys);
                            addLog(mercenaryLog, skillLog, display);
                            if (isDeath) {
                                string death = Localization.Get("MercenaryIsDeath", true);
                                AddLogNoSpace(ref death);
                            }
                        } else {
                            specialStatus(unit);
                        }
                    };

                    // 敵人 攻擊
                    System.Action<UnitBase> attackEnemy = (unit) => {
                        if (unit.Status != Status.Stun) {
                            string enemyLog = OnAttack(UnitType.Enemy, out skillLog, out display, out isDeath, unit, enemys);
                            addLog(enemyLog, skillLog, display);
                        } else {
                            specialStatus(unit);
                        }
                    };

                    // 動作 循環
                    for (int i = 0; enemyAlive && mercenaryAlive && i < 20; i++) {
                        // At most 20 ActionCost calls, stopping as soon as either side is wiped
                        // out; if both still stand after 20, enemyAlive stays true.
                        fightingData.ActionCost(attackMercenary, attackEnemy, out enemyAlive, out mercenaryAlive);
                    }

                    // 戰鬥結束
                    m_FightingProcess.SetEnemyImageMercenarySurvive(mercenary, enemys);
                    fightingData.MercenaryCostReset();

                    // enemyAlive still true means the mercenaries fell, or the rounds ran out.
                    string deathLog = enemyAlive ? Localization.Get("MercenaryDeath", true) : Localization.Get("EnemyDeath", true);
                    log += string.Format("{0}! {1}", Localization.Get("BattleEnd", true), deathLog);
                    // A defeat closes the segment here before the loop breaks; a win keeps it open
                    // so the experience and drop line joins it.
                    AddLog(ref log, useSpace: !mercenaryAlive);

                    if (!mercenaryAlive) {
                        victory = false;
                        // Losing discards all drops gathered so far, including those from earlier
                        // events and battles.
                        dropData.Clear();

                        recordStatus();
                        break;
                    } else {
                        // 戰勝得到獎勵: 經驗值 道具
                        int exp = 0;
                        string drop = string.Empty;
                        for (int i = 0, max = enemys.Length; i < max; i++) {
                            // 總經驗值
                            exp += enemys[i].Exp;

                            // 掉落道具
                            Item item = enemys[i].DropItem();
                            if (item != null) {
                                drop += item.Name + " ";
                                dropData.Add(item);
                            }
                        }

                        // 紀錄總獲得經驗值
                        mercenaryForLoop((mer, notLast, index) => {
                            // The full experience of all defeated enemies goes to each living
                            // mercenary without splitting: enemies worth 10 and 15 give every
                            // survivor 25.
                            if (!mer.IsDeath) {
                                mer.AddExp(exp);
                                m_TotalExp[index] += exp;
                            }
                        });

                        // 記錄
                        string getExp = Localization.Get("GetExp", true);
                        if (string.IsNullOrEmpty(drop)) {
                            log += string.Format("{0}:{1}", getExp, exp);
                        } else {
                            log += string.Format("{0}:{1} {2}:{3}", getExp, exp, Localization.Get("Item", true), drop);
                        }
                    }

                    // 戰鬥結束
                    AddLog(ref log);
                    recordStatus();
                }
                fightingData.BattleTime.RemoveAt(0);
            }
        }

        // 結束
        string result = log = victory ? Localization.Get("ExploringSuccess", true) : Localization.Get("ExploringFail", true);
        // result keeps the success or failure text for the notification, while log is emptied by
        // AddLog and reused for the party names.
        AddLog(ref log, timeData: timeData, time: nowTime);
        AddEncounterType(encounterType, EncounterType.Leave);

        recordStatus();

        // 戰鬥記錄
        string[] logTable = LogCompiledStart();

        // 冒險家在每一回合的數值
        string[] mercenaryStatusTable = mercenaryStatus.ToArray();

        // 記錄每段戰鬥的步驟時間
        TimeData[] timeDataTable = timeData.ToArray();

        // 罕見相遇事件
        EncounterType[] encounterTable = encounterType.ToArray();

        // 戰鬥紀錄
        m_FightingProcess.SetData(StageName, Floor, logTable, mercenaryStatusTable, timeDataTable, encounterTable);

        // 寶物界面專用
        m_DropData = dropData.ToArray();

        // 經驗值 忠誠度
        mercenaryForLoop((mer, notLast, index) => {
            // Stores each mercenary's Loyalty value after the run, indexed like the party.
            m_GetLoyalty[index] = mer.Loyalty;
        });

        // 通知
        if (DataManager.GetSaveData().GetSetting.ReturnPrompt) {
            // log was emptied by AddLog, so the notification body is just the party names joined
            // by spaces, sent for the time the run ended.
            mercenaryForLoop((mer, notLast, index) => {
                log += mer.Name + (notLast ? " " : string.Empty);
            });
            SettingData.SendNotification(nowTime, result, log);
        }

        // 戰鬥成功
        return true;
    }

    /// <summary>
    /// 回傳戰鬥記錄
    /// </summary>
    private string[] LogCompiledStart() {
        string result = string.Empty;
        string breakPoint = m_BreakPoint.ToString();
        // Entries are joined with newlines, except break points, which stay bare to serve as split
        // marks; the last entry is skipped, and in FightingStart that is the break point added
        // after the final result line. Example: Enter 1 Floor, >, Encounter X, detail, > becomes
        // "Enter 1 Floor\n>Encounter X\ndetail\n", which splits into two segments.
        for (int i = 0, max = m_LogOriginal.Count - 1; i < max; i++) {
            string content = m_LogOriginal[i];
            if (content != breakPoint) {
                content += "\n";
            }
            result += content;
        }

        // A '>' inside any log text would also split there.
        return result.Split(m_BreakPoint);
    }

    /// <summary>
    /// 記錄並創新行
    /// </summary>
    private void AddLogNoSpace(ref string log, bool useLine = false) {
        // Writes one line with no break point and no time entry, so consecutive calls build up the
        // current segment.
        AddLog(ref log, useSpace: false, useLine: useLine);
    }

    /// <summary>
    /// 記錄
    /// </summary>
    /// <param name="log">內容</param>
    /// <param name="useSpace">決定是否創建斷點</param>
    /// <param name="useLine">決定是否創建一條線</param>
    private void AddLog(ref string log, System.Action onFinish = null, bool useSpace = true, bool useLine = false, List<TimeData> timeData = null, System.DateTime? time = null) {
        // Order matters: the text, then an optional separator line, then anything onFinish writes,
        // then the break point that ends the segment, then a time entry. log is cleared so callers
        // can reuse it.
        m_LogOriginal.Add(log);
        log = string.Empty;
        if (useLine) {
            log = "--------";
            m_LogOriginal.Add(log);
            log = string.Empty;
        }
        if (onFinish != null) {
            onFinish();
        }
        if (useSpace) {
            m_LogOriginal.Add(m_BreakPoint.ToString());
        }
        // A time entry is added only when both the list and a time are given, so plain line writes
        // do not shift the time table.
        if (timeData != null && time.HasValue) {
            timeData.Add(new TimeData(time.Value));
        }
    }

    /// <summary>
    /// 記錄相遇型態
    /// </summary>
    private void AddEncounterType(List<EncounterType> encounterType, EncounterType type) {
        // None values, such as an event that reported no type, are left out of the encounter
        // table.
        if (encounterType != null && type != EncounterType.None) {
            encounterType.Add(type);
        }
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void Clear() {
        // Drops the per-run results and log lines; m_FightingData and the re-entry flag are
        // untouched.
        m_LogOriginal.Clear();
        m_FightingProcess = null;
        m_DropData = null;
        m_TotalExp = null;
        m_GetLoyalty = null;
    }

    /// <summary>
    /// 攻擊
    /// </summary>
    private string OnAttack(UnitType unitType, out string skillLog, out DisplayBeforeAfter logDisplay, out bool targetIsDeath, UnitBase unit, Enemy[] enemys = null) {
        // unitType names the side being targeted, not the attacker: Mercenary means an enemy is
        // attacking a mercenary.
        skillLog = string.Empty;                    // 技能記錄
        logDisplay = DisplayBeforeAfter.Before;     // 顯示技能記錄
        UnitBase target = null;                     // 攻擊目標
        targetIsDeath = false;                      // 目標是否死亡

        var fightingData = m_FightingData;
        if (unitType == UnitType.Mercenary) {
            target = fightingData.GetMercenary();
        } else {
            target = fightingData.GetEnemy(enemys);
        }

        // A missing or already dead target makes the turn do nothing: an empty log and
        // targetIsDeath false.
        if (target != null && !target.IsDeath) {
            string logContent = string.Empty;
            // A shield absorbs this one attack entirely and is used up.
            if (target.Status == Status.Shield) {
                target.Status = Status.Normal;
                logContent = string.Format("{0}{1} :", target.Name, LocalizationUtils.Format("ShieldProtection", unit.Name));
                logContent += NextLine(target);
                logContent = RedString(unit, logContent);
                return logContent;
            }

            int attackDamage;
            bool criticalStrike;
            bool attack = true;
            // Set by UseAttackType when a skill triggers and passed by reference through
            // target.OnDamage, whose return value replaces the damage used below.
            UseSkill? attackSkill = null;

            // Attack
            AttackType attackType = unit.UseAttackType(out attackDamage, out criticalStrike, ref attackSkill);

            // AttackType
            attackDamage = target.OnDamage(attackType, attackDamage, false, true, ref attackSkill);

            // Attack Skill
            if (attackSkill != null) {
                UseSkill useSkill = (UseSkill)attackSkill;
                // Survival is judged on the damage before any skill bonus is added.
                bool isSurvive = target.Hp > attackDamage;

                string s_SkillType = Localization.Get(useSkill.m_SkillType.ToString(), true);
                string s_StartUp = Localization.Get("StartUp", true);
                string skillUp = s_SkillType + s_StartUp;

                string s_WeaponPowerUp = Localization.Get("WeaponPowerUp", true);

                // Blood
                if (useSkill.m_SkillType == SkillType.Blood && attackDamage != 0 && unit.Hp < unit.MaxHp) {
                    // Heals a quarter of the damage, at least 1: 10 damage heals 2, 3 damage heals
                    // 1. Applies only when the attacker is hurt and the hit landed.
                    int recovery = Mathf.Max(attackDamage / 4, 1);
                    unit.RecoveryHp(recovery);

                    logDisplay = DisplayBeforeAfter.After;
                    skillLog = string.Format("{0}{1} {2}{3} :", unit.Name, skillUp, Localization.Get("Recovery", true), recovery);
                    skillLog += NextLine(unit);
                }
                // Sweep
                else if (useSkill.m_SkillType == SkillType.Sweep) {
                    attack = false;
                    logDisplay = DisplayBeforeAfter.After;

                    // Replaces the single hit with half the damage, at least 1, dealt to every
                    // living unit on the targeted side: 7 becomes 3.
                    int sweepDamage = Mathf.Max(attackDamage / 2, 1);
                    skillLog = string.Format("{0}{1} {2} :", unit.Name, skillUp, LocalizationUtils.Format("AllEnemyDamage", sweepDamage));
                    string sweepLog = string.Empty;

                    // 掃射
                    if (unitType == UnitType.Enemy) {
                        Sweep(enemys, ref sweepLog, sweepDamage);
                    } else {
                        Mercenary[] mercenary = fightingData.Mercenary;
                        Sweep(mercenary, ref sweepLog, sweepDamage);
                    }

                    skillLog += NextLine(sweepLog);
                }
                // Stun
                else if (useSkill.m_SkillType == SkillType.Stun && isSurvive && attackDamage != 0) {
                    // Applied only if the hit landed and the target would survive it.
                    target.Status = Status.Stun;
                    logDisplay = DisplayBeforeAfter.After;
                    skillLog = string.Format("{0}{1} {2}{3}", unit.Name, skillUp, target.Name, Localization.Get("Stunned", true));
                }
                // Increase MagicDamage
                else if (useSkill.m_SkillType == SkillType.AddMagic && attackDamage != 0) {
                    attackDamage += unit.Int;

                    logDisplay = DisplayBeforeAfter.Before;
                    skillLog = string.Format("{0}{1} {2}", unit.Name, skillUp, s_WeaponPowerUp);
                }
                // Increase Dex Damage
                else if (useSkill.m_SkillType == SkillType.AddDex && attackDamage != 0) {
                    attackDamage += unit.Dex;

                    logDisplay = DisplayBeforeAfter.Before;
                    skillLog = string.Format("{0}{1} {2}", unit.Name, skillUp, s_WeaponPowerUp);
                }
                // HeadShot
                else if (useSkill.m_SkillType == SkillType.HeadShot) {
                    // The damage is replaced by a fresh value from the attacker that has not gone
                    // through target.OnDamage.
                    unit.UseAttackType(out attackDamage);

                    logDisplay = DisplayBeforeAfter.Before;
                    skillLog = string.Format("{0}{1} {2}", unit.Name, skillUp, Localization.Get("ThroughEnemy", true));
                }
                // FirePower
                else if (useSkill.m_SkillType == SkillType.FirePower && attackDamage != 0) {
                    // Adds a third of the attacker's missing HP, at least 5: MaxHp 100 at Hp 40
                    // adds 20, at Hp 95 adds 5.
                    attackDamage += Mathf.Max((unit.MaxHp - unit.Hp) / 3, 5);

                    logDisplay = DisplayBeforeAfter.Before;
                    skillLog = string.Format("{0}{1} {2}", unit.Name, skillUp, s_WeaponPowerUp);
                }
                // Batter
                else if (useSkill.m_SkillType == SkillType.Batter && attackDamage != 0 && isSurvive) {
                    attack = false;
                    // Hits twice: this OnAttack applies the damage and writes the attack line,
                    // then the second OnDamage applies it again for the skill line.
                    logContent = OnAttack(unit, target, attackDamage, criticalStrike);

                    logDisplay = DisplayBeforeAfter.After;
                    target.OnDamage(attackDamage);

                    skillLog = string.Format("{0}{1} {2} :", unit.Name, skillUp, LocalizationUtils.Format("ACausesDamageToB", target.Name, attackDamage));
                    skillLog += NextLine(target);
                }
                // Shield
                else if (useSkill.m_SkillType == SkillType.Shield) {
                    Mercenary[] mercenary = fightingData.Mercenary;
                    for (int i = 0, max = mercenary.Length; i < max; i++) {
                        // Shields the first living mercenary below a third of max HP,
                        // integer-divided (MaxHp 10 means Hp under 3), and the shield replaces the
                        // attack; with no such mercenary the attack goes ahead. This branch looks
                        // only at mercenaries, whichever side acts.
                        if (!mercenary[i].IsDeath && mercenary[i].Hp < mercenary[i].MaxHp / 3) {
                            attack = false;
                            mercenary[i].Status = Status.Shield;

                            skillLog = string.Format("{0}{1} {2}{3}", unit.Name, skillUp, mercenary[i].Name, Localization.Get("ResistADamage", true));
                            break;
                        }
                    }
                }
                // Recovery
                else if (useSkill.m_SkillType == SkillType.Recovery) {
                    // Enemy as the target side means a mercenary acts, so its own side is the one
                    // healed; the helper's return value decides whether the normal attack follows.
                    if (unitType == UnitType.Enemy) {
                        Mercenary[] mercenary = fightingData.Mercenary;
                        attack = RecoverySkill(mercenary, out skillLog, unit.Name, skillUp, s_SkillType);
                    } else {
                        attack = RecoverySkill(enemys, out skillLog, unit.Name, skillUp, s_SkillType);
                    }
                }
                // Revival
                else if (useSkill.m_SkillType == SkillType.Revival) {
                    if (unitType == UnitType.Enemy) {
                        Mercenary[] mercenary = fightingData.Mercenary;
                        attack = Revival(mercenary, out skillLog, unit.Name, skillUp);
                    } else {
                        attack = Revival(enemys, out skillLog, unit.Name, skillUp);
                    }
                }
                // Rebound
                else if (useSkill.m_SkillType == SkillType.HitBack && isSurvive) {
                    int hitBackDamage;
                    // The target strikes back at the attacker with a fresh value of its own
                    // attack, only if it survives the hit.
                    target.UseAttackType(out hitBackDamage);
                    unit.OnDamage(hitBackDamage);

                    logDisplay = DisplayBeforeAfter.After;
                    skillLog = string.Format("{0}{1} {2} :", target.Name, skillUp, LocalizationUtils.Format("ACausesDamageToB", unit.Name, hitBackDamage));
                    skillLog += NextLine(unit);
                }
                // Avoid
                else if (useSkill.m_SkillType == SkillType.Avoid) {
                    // The target dodges: no damage and no attack line, only the skill line.
                    attack = false;
                    logDisplay = DisplayBeforeAfter.Before;
                    skillLog = string.Format("{0}{1} {2}", target.Name, skillUp, LocalizationUtils.Format("DodgeAttack", unit.Name));
                }
            }

            // Enemy Is Death?
            if (attack) {
                logContent = OnAttack(unit, target, attackDamage, criticalStrike);
            }

            skillLog = RedString(unit, skillLog);
            // Read after every skill effect, so kills from Batter, Sweep or damage bonuses are
            // counted.
            targetIsDeath = target.IsDeath;
            return logContent;
        }

        return string.Empty;
    }

    /// <summary>
    /// 掃射
    /// </summary>
    private void Sweep<T>(T[] array, ref string skillLog, int hp) where T : UnitBase {
        // Dead units are skipped; each living one takes the same damage and adds its stats to the
        // shared log.
        for (int i = 0, max = array.Length; i < max; i++) {
            if (array[i].IsDeath) {
                continue;
            }

            array[i].OnDamage(hp);
            skillLog += FightingData.LogData(array[i]) + " ";
        }
    }

    /// <summary>
    /// 復活
    /// </summary>
    /// <returns>True 攻擊</returns>
    private bool Revival<T>(T[] array, out string skillLog, string unitUseSkill, string skillStartUp) where T : UnitBase {
        skillLog = string.Empty;
        for (int i = 0, max = array.Length; i < max; i++) {
            if (array[i].IsDeath) {

                // Revives only the first dead unit with a sixth of its max HP (MaxHp 60 gives 10)
                // and returns false so the caller skips the normal attack; returns true when no
                // one is dead.
                int recovery = array[i].MaxHp / 6;
                array[i].RecoveryHp(recovery);

                skillLog = string.Format("{0}{1} {2}{3}{4}{5} :", unitUseSkill, skillStartUp, Localization.Get("Recovery", true), array[i].Name, recovery, Localization.Get("Hp", true));
                skillLog += NextLine(array[i]);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 攻擊紀錄
    /// </summary>
    private string OnAttack(UnitBase unit, UnitBase attackTarget, int damage, bool criticalStrike) {
        // The damage is applied before the line is built, so the stats appended by NextLine show
        // the target after the hit.
        attackTarget.OnDamage(damage);

        string s_Use = Localization.Get("Use", true);
        string s_Attack = Localization.Get(unit.AttackType.ToString(), true);
        string s_Attack_2 = Localization.Get("Attack_2", true);
        string s_Damage = Localization.Get("Damage", true);
        string s_Cause = Localization.Get("Cause", true);

        string log = string.Format("{0}{1}{2}{3}{4} ", unit.Name, s_Use, s_Attack, s_Attack_2, attackTarget.Name);
        // Zero damage is reported as a dodge; otherwise the critical flag picks the wording.
        if (damage == 0) {
            log += string.Format("{0}{1} : ", attackTarget.Name, Localization.Get("Avoided", true));
        } else if (criticalStrike) {
            log += string.Format("{0}{1}{2}{3} : ", Localization.Get("CriticalStrike", true), s_Cause, damage, s_Damage);
        } else {
            log += string.Format("{0}{1}{2} : ", s_Cause, damage, s_Damage);
        }

        log += NextLine(attackTarget);
        log = RedString(unit, log);
        return log;
    }

    /// <summary>
    /// 換行
    /// </summary>
    private string NextLine(UnitBase unit) {
        return NextLine(FightingData.LogData(unit));
    }

    private string NextLine(string content) {
        // Prefixes a CR LF line break.
        return string.Format("\r\n{0}", content);
    }

    /// <summary>
    /// 將敵人字串轉成紅色
    /// </summary>
    private string RedString(UnitBase unit, string content) {
        if (string.IsNullOrEmpty(content)) {
            return content;
        }

        // Enemy text is wrapped in NGUI red color tags, only in play mode; empty text is returned
        // as is.
        if (unit is Enemy && Application.isPlaying) {
            content = string.Format("[FF0000]{0}[-]", content);
        }

        return content;
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void OnExit() {
        Debug.Log("Exit");
        // Quits only on confirmation; declining does nothing.
        YesNoModalViewWindow.ShowPopup(Localization.Get("QuitGame", true), () => {
            Application.Quit();
        }, null);
    }
}
