// Expeditions: setting off from the campsite, watching the log and the battle scene, claiming a
// win or a loss, replaying a combat record; and the rules of the run they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives a new Play, which boots the scene on a fresh save folder with seed 1 unless
/// another is given, so runs decided by UnityEngine.Random repeat from one test to the next. The
/// helpers below are meant to be called in order: ToCampsite, then SetOff, then WaitOut.
/// </summary>
public class ExpeditionTests
{
    /// <summary>
    /// This is the raw name of the first stage in the stage data. The set-off picker is driven by
    /// its localized text, so those calls wrap it in Localization.Get, while FightingStart and
    /// StageTime take the raw name.
    /// </summary>
    static string FirstStage { get { return DataManager.GetStageData().m_StageData[0].StageName; } }

    /// <summary>A first launch up to the campsite with one hired mercenary (the level-1 roster limit).</summary>
    static Mercenary ToCampsite(Play p)
    {
        // Start leads to the language pick, and Language1 takes the first language. Two seconds of
        // frames let the next page come up before the save is read.
        p.Do("click Start");
        p.Do("click Language1");
        p.Run(2);
        var save = DataManager.GetSaveData();
        // The mercenary goes into the save directly rather than through the employment page, so it
        // gets whatever NewMercenary rolls and no price is paid.
        var mercenary = save.AddMercenary(save.NewMercenary());
        // The Campsite tab is opened only after the mercenary exists, and SetOff then toggles
        // Merc1 on that page.
        p.Do("click Tabs/Campsite");
        return mercenary;
    }

    /// <summary>Sets off on the first stage's first floor with the mercenary, as the set-off panel is used.</summary>
    static SetOffLog SetOff(Play p)
    {
        // The stage is picked before the floor because the floor choice belongs to a stage;
        // changing the stage clears it, as the floor test below shows.
        p.Do("pick SetOff/Stage " + Localization.Get(FirstStage));
        // The Floor popup is looked up after the stage pick, so items[0] is the first floor
        // offered for that stage.
        var floor = p.Root.GetComponentsInChildren<UIPopupList>().First(l => l.name == "Floor");
        p.Do("pick SetOff/Floor " + floor.items[0]);
        p.Do("toggle SetOff/Merc1");
        // Go starts the run, and one second of frames lets the fighting window open before slot 0
        // of the set-off logs is read.
        p.Do("click SetOff/Go");
        p.Run(1);
        return DataManager.GetSaveData().GetSetOffLog[0];
    }

    /// <summary>Waits on the clock until every step of the run is due, then lets the log tick.</summary>
    static void WaitOut(Play p, SetOffLog log)
    {
        // TimeData holds one timestamp per step, in ascending order as the seeded-runs test
        // checks, so its last entry is when the run ends.
        TimeData[] times = log.GetLogRecords.FightingProcess.TimeData;
        // The steps are stamped with DateTime, so p.Run alone cannot make them due; each 0.2 s of
        // frames is paired with a real sleep until the wall clock passes the last step.
        while (DateTime.Now <= times[times.Length - 1].Time)
        {
            Thread.Sleep(200);
            p.Run(0.2f);
        }
        // The extra 1.5 s after the last step is due lets the window reveal that step and update
        // the slot state.
        p.Run(1.5f);
    }

    /// <summary>
    /// The loop keeps pressing OK while a yes-only message box is on screen, because a claim may
    /// leave more than one queued.
    /// </summary>
    static void CloseMessages(Play p)
    {
        while (p.Screen.Contains("YesModalViewWindow/OK")) p.Do("click YesModalViewWindow/OK");
    }

    /// <summary>
    /// Checks that Go computes the whole run up front, marks the mercenary as away and opens the
    /// fighting window. It also checks that the log and the flag survive a restart.
    /// </summary>
    [Fact]
    public void SettingOffDecidesTheRunMarksThePartyAwayAndIsSaved()
    {
        using (var p = new Play())
        {
            var mercenary = ToCampsite(p);
            // This time is taken before Go so the last step can be bounded: at least one floor's
            // time after it, and at most two seconds more to cover the frames run inside SetOff.
            DateTime before = DateTime.Now;
            var log = SetOff(p);

            Assert.NotNull(log);
            Assert.Equal(mercenary.ID, log.MercenaryID[0]);
            Assert.True(mercenary.Explore);
            // The whole run is there at once: its last step is one floor's length after the start.
            var process = log.GetLogRecords.FightingProcess;
            TimeSpan floorTime = DataManager.GetStageData().StageTime(FirstStage);
            Assert.InRange(process.TimeData[process.TimeData.Length - 1].Time - before, floorTime, floorTime + TimeSpan.FromSeconds(2));
            Assert.Contains("UIFightingWindow/Title", p.Screen);

            // Boot reloads the scene on the same folder, so the asserts read what storage kept.
            // FindForceMercenary is needed because the mercenary reference belongs to the save
            // object from before the restart.
            p.Boot();
            var save = DataManager.GetSaveData();
            Assert.NotNull(save.GetSetOffLog[0]);
            Assert.True(save.FindForceMercenary(mercenary.ID).Explore);
            p.NoErrors();
        }
    }

    [Fact]
    public void AFloorPickedForAnotherStageIsNotTakenForTheNextStagePicked()
    {
        using (var p = new Play())
        {
            var mercenary = ToCampsite(p);
            // m_StageClearNumber is private, so it is set to 1 by reflection; after that, the
            // second stage and a third floor are offered without being played.
            typeof(SaveData).GetField("m_StageClearNumber", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(DataManager.GetSaveData(), 1);
            // Leaving and re-entering the Campsite makes the set-off panel pick up the changed
            // clear count.
            p.Do("click Tabs/Team");
            p.Do("click Tabs/Campsite");
            // The same Floor popup is used across both stage picks; its items[2] is the third
            // floor, which the subtitle later shows as NumberOfFloor 3.
            var floor = p.Root.GetComponentsInChildren<UIPopupList>().First(l => l.name == "Floor");
            p.Do("pick SetOff/Stage " + Localization.Get(FirstStage));
            p.Do("pick SetOff/Floor " + floor.items[2]);
            // Switching to the second stage after choosing a floor of the first must drop that
            // choice. Go below therefore leaves the mercenary at camp, and the subtitle asks for a
            // floor again.
            p.Do("pick SetOff/Stage " + Localization.Get(DataManager.GetStageData().m_StageData[1].StageName));
            p.Do("toggle SetOff/Merc1");
            p.Do("click SetOff/Go");
            Assert.False(mercenary.Explore);
            Assert.Contains("SetOff/Subtitle  Label  \"" + Localization.Get("SelectFloor") + "\"", p.Screen);

            // Picking the floor again for the new stage is what makes the next Go succeed.
            p.Do("pick SetOff/Floor " + floor.items[2]);
            Assert.Contains("SetOff/Subtitle  Label  \"" + LocalizationUtils.Format("NumberOfFloor", 3) + "\"", p.Screen);
            p.Do("click SetOff/Go");
            Assert.True(mercenary.Explore);
            p.NoErrors();
        }
    }

    [Fact]
    public void TheLogRevealsEachStepWhenItsTimeComesAndTheSlotShowsTheResult()
    {
        using (var p = new Play())
        {
            ToCampsite(p);
            var log = SetOff(p);
            // steps is the number of log entries, so UIFightingLog#steps stands for the final one,
            // which must stay hidden until the run is over.
            int steps = log.GetLogRecords.Time.Length;
            Assert.DoesNotContain("UIFightingLog", p.Screen);
            // After 1.5 s of real time plus frames, the first entry has appeared but the last has
            // not. The Get button stays hidden until the end.
            Thread.Sleep(1500);
            p.Run(1.5f);
            Assert.Contains("UIFightingWindow/Log/Grid/UIFightingLog/Event  Label  \"", p.Screen);
            Assert.DoesNotContain("UIFightingLog#" + steps, p.Screen);
            Assert.DoesNotContain("UIFightingWindow/Get", p.Screen);
            // The battle scene plays beside the log, with the mercenary's image in the front row
            // of Stage01.
            Assert.Contains("UIFightingPlayWindow/Main/Scene/Stage01/Front/Mercenaries/UnitImage", p.Screen);

            p.Do("click UIFightingWindow/Back");
            // Back returns to the campsite, where the first slot's state shows the Exploring text
            // while the run is under way.
            Assert.Contains("Explore1/State  Label  \"1" + Localization.Get("Exploring") + "\"", p.Screen);

            WaitOut(p, log);
            // Switching tabs away and back refreshes the slot, which with seed 1 then reports
            // success.
            p.Do("click Tabs/Team");
            p.Do("click Tabs/Campsite");
            Assert.Contains("Explore1/State  Label  \"" + Localization.Get("ExploringSuccess") + "\"", p.Screen);
            // Clicking the finished slot reopens the fighting window with every step revealed and
            // the Get button labelled for collecting items.
            p.Do("click Explore1");
            p.Run(1);
            Assert.Contains("UIFightingLog#" + steps + "/Event", p.Screen);
            Assert.Contains("UIFightingWindow/Get/Label  Label  \"" + Localization.Get("ExploringItems") + "\"", p.Screen);

            p.Do("click UIFightingWindow/Log/Grid/UIFightingLog");
            // Clicking an entry opens its full text; the screen shows newlines escaped as \n,
            // hence the Replace.
            Assert.Contains("UIFightingContentWindow/Text/Log  Label  \"" + log.GetLogRecords.Log[0].Replace("\n", "\\n") + "\"", p.Screen);
            p.Do("click UIFightingContentWindow/Close");
            Assert.DoesNotContain("UIFightingContentWindow", p.Screen);
            p.NoErrors();
        }
    }

    [Fact]
    public void ClaimingAWinKeepsTheTickedDropsSellsTheRestAndFreesTheParty()
    {
        // This seed's run drops two strengthen stones (ticked at first) and a coin (sale only).
        using (var p = new Play(seed: 23))
        {
            var save = DataManager.GetSaveData();
            var mercenary = ToCampsite(p);
            var log = SetOff(p);
            // The win is asserted before waiting, so a run that turned into a loss fails here
            // rather than later in the drop window.
            Assert.True(log.GetLogRecords.FightingProcess.IsWin());
            WaitOut(p, log);
            p.Do("click UIFightingWindow/Get");

            // Untick all, then keep one stone: the coin, first in the list, has no tick.
            Assert.Contains("UIDropContent#2/Keep  Toggle  on", p.Screen);
            p.Do("click UIDropWindow/None");
            Assert.DoesNotContain("Toggle  on", p.Screen);
            Assert.DoesNotContain("UIDropContent/Keep", p.Screen);
            p.Do("toggle UIDropWindow/List/Grid/UIDropContent#2/Keep");
            // Component index 1 is the row just ticked, UIDropContent#2, and its item is the one
            // expected in the bag afterwards.
            Item kept = p.Root.GetComponentsInChildren<UIDropContent>()[1].GetDropItem;
            // Every drop not kept is sold; with three drops and one kept, sold is the price of the
            // other two.
            int sold = log.DropData.Where(d => d != kept).Sum(d => d.Price);
            Assert.Equal(3, log.DropData.Length);
            // These totals are read just before Collect, so the checks below measure only the
            // claim.
            int money = save.Money, items = save.ItemDatas.Count + save.EquipmentDatas.Count, exp = mercenary.Exp;

            p.Do("click UIDropWindow/Collect");
            CloseMessages(p);
            Assert.Contains("UICampsiteWindow", p.Screen);
            // Collect pays the sale total and adds exactly the kept item to one of the two bag
            // lists. The mercenary gains exp, or levels up, which is why Level is also accepted.
            // Slot 0 is emptied, and the run becomes the one combat record.
            Assert.Equal(money + sold, save.Money);
            Assert.Equal(items + 1, save.ItemDatas.Count + save.EquipmentDatas.Count);
            Assert.True(save.ItemDatas.Contains(kept as ItemData) || save.EquipmentDatas.Contains(kept as EquipmentData));
            Assert.False(mercenary.Explore);
            Assert.True(mercenary.Exp > exp || mercenary.Level > 1);
            Assert.Null(save.GetSetOffLog[0]);
            Assert.Single(save.GetLogRecords);
            p.NoErrors();
        }
    }

    [Fact]
    public void ClaimingALossReturnsThePartyWithoutDrops()
    {
        using (var p = new Play())
        {
            var save = DataManager.GetSaveData();
            var mercenary = ToCampsite(p);
            // Difficulty 5 is set on the first stage before Go; with seed 1 that makes the run a
            // loss, as the next assert checks.
            save.StageDifficulty(FirstStage, 5);
            var log = SetOff(p);
            Assert.False(log.GetLogRecords.FightingProcess.IsWin());
            WaitOut(p, log);
            // The snapshot is taken after the run ends and before the claim, so the equality
            // checks show the claim added nothing.
            int money = save.Money, level = save.PlayerLevel, exp = save.Exp;

            // On a loss the Get button reads ReturnCamp and goes straight to the campsite without
            // a drop window.
            Assert.Contains("UIFightingWindow/Get/Label  Label  \"" + Localization.Get("ReturnCamp") + "\"", p.Screen);
            p.Do("click UIFightingWindow/Get");
            Assert.DoesNotContain("UIFightingWindow", p.Screen);
            Assert.DoesNotContain("UIDropWindow", p.Screen);
            Assert.Contains("UICampsiteWindow", p.Screen);
            Assert.False(mercenary.Explore);
            Assert.Null(save.GetSetOffLog[0]);
            Assert.Equal(money, save.Money);
            Assert.Equal(exp, save.Exp);
            // The bag stays empty because a new save holds no items and a loss drops none.
            Assert.Empty(save.ItemDatas);
            Assert.Single(save.GetLogRecords);
            p.NoErrors();
        }
    }

    [Fact]
    public void ARecordReplaysWithPlayPauseAndReload()
    {
        using (var p = new Play())
        {
            var mercenary = ToCampsite(p);
            // FightingStart is an IEnumerator coroutine. Stepping it with MoveNext until it
            // finishes runs the whole expedition at once without the set-off panel, here on floor
            // 1 at difficulty 0.
            var run = DataManager.GetFighting().FightingStart(new List<Mercenary> { mercenary }, FirstStage, 1, 0, null);
            while (run.MoveNext()) { }
            var save = DataManager.GetSaveData();
            // ReturnUpgrade claims the finished log as the Get button would, which turns it into a
            // combat record.
            save.ReturnUpgrade(save.GetSetOffLog[0]);
            CloseMessages(p);

            p.Do("click Past");
            // Past opens the combat records, where the first record shows the win icon.
            Assert.Contains("UICombatRecordLog/Icon  Sprite  Icon_Win", p.Screen);
            var record = save.GetLogRecords[0];
            Assert.False(record.IsNull);
            // Reset leaves the record reporting IsNull, yet clicking its entry still opens a full
            // replay with every step listed.
            record.Reset();
            Assert.True(record.IsNull);
            p.Do("click UICombatRecordLog");
            int steps = save.GetLogRecords[0].Time.Length;
            Assert.Contains("UIFightingLog#" + steps + "/Event", p.Screen);
            // A replay offers Reload and no Get button, since there is nothing to claim.
            Assert.Contains("UIFightingWindow/Controls/Reload", p.Screen);
            Assert.DoesNotContain("UIFightingWindow/Get", p.Screen);

            p.Run(3);
            p.Do("click Controls/Reload");
            p.Run(1);
            // Pause and Play act on Time.timeScale, setting it to 0 and back to 1.
            p.Do("click Controls/Pause");
            Assert.Equal(0f, Time.timeScale);
            p.Do("click Controls/Play");
            Assert.Equal(1f, Time.timeScale);
            // steps + 2 seconds are run so playback reaches its end, and the mercenary's texture
            // is still shown then.
            p.Run(steps + 2);
            Assert.Contains("Front/Mercenaries/UnitImage  Texture  " + mercenary.ImageName, p.Screen);

            // Back from a replay returns to the record list rather than the campsite, and the
            // battle scene closes.
            p.Do("click UIFightingWindow/Back");
            Assert.Contains("UICombatRecordWindow", p.Screen);
            Assert.DoesNotContain("UIFightingPlayWindow", p.Screen);

            // A mercenary without a weapon plays back empty-handed.
            mercenary.SwitchEquipment(EquipmentType.Weapon, null);
            // The second run, made after the weapon is removed, becomes the second record,
            // UICombatRecordLog#2.
            run = DataManager.GetFighting().FightingStart(new List<Mercenary> { mercenary }, FirstStage, 1, 0, null);
            while (run.MoveNext()) { }
            save.ReturnUpgrade(save.GetSetOffLog[0]);
            CloseMessages(p);
            // The list is left and reopened so that it includes the new record.
            p.Do("click UICombatRecordWindow/Back");
            p.Do("click Past");
            p.Do("click UICombatRecordLog#2");
            Assert.Contains("Front/Mercenaries/UnitImage/Weapon  Texture  -", p.Screen);
            p.NoErrors();
        }
    }

    [Fact]
    public void AReplayedTrapShakesTheMercenaryItHurtBehindOneAlreadyDead()
    {
        // This seed's run: the first of the two dies in a battle, then a trap hurts the second.
        using (var p = new Play())
        {
            var first = ToCampsite(p);
            var save = DataManager.GetSaveData();
            // m_PlayerLevel 2 raises the roster limit to two, the level-2 limit that HireTests
            // checks, so a second mercenary can join.
            typeof(SaveData).GetField("m_PlayerLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(save, 2);
            var second = save.AddMercenary(save.NewMercenary());
            // The seed is set after the second hire, so the run's rolls start from it whatever
            // NewMercenary used.
            UnityEngine.Random.InitState(18);
            var run = DataManager.GetFighting().FightingStart(new List<Mercenary> { second, first }, "SunkenMine", 2, 0, null);
            while (run.MoveNext()) { }
            save.ReturnUpgrade(save.GetSetOffLog[0]);
            CloseMessages(p);
            var process = save.GetLogRecords[0].FightingProcess;
            // This is the index of the first trap step; the statuses one step earlier and at the
            // trap show whom it hurt. A trap at step 0 would make trap - 1 out of range.
            int trap = Array.IndexOf(process.EncounterType, EncounterType.Event_Trap);
            int[] before = Hp(process.MercenaryStatus[trap - 1]), after = Hp(process.MercenaryStatus[trap]);
            // This confirms the seeded setup: index 0 is at or below 0 Hp before the trap, and the
            // trap lowered index 1.
            Assert.True(before[0] <= 0 && after[1] < before[1]);

            p.Do("click Past");
            p.Do("click UICombatRecordLog");
            p.Run(3);
            // SoundTests.Lines returns as text the sounds played during the action. Reload
            // followed by trap + 2 seconds plays up to just past the trap step.
            string lines = SoundTests.Lines(() => { p.Do("click Controls/Reload"); p.Run(trap + 2); });
            // Exactly one line is the mercenary trap effect, so only the living mercenary is
            // shaken, not the dead one as well.
            Assert.Single(lines.Split('\n'), "effect: Trap_Mercenary_Sfx");
            p.NoErrors();
        }
    }

    /// <summary>Hp of each mercenary in a status text ("Name lv:1 : 97/109 Exp:..." a line).</summary>
    static int[] Hp(string status)
    {
        // Each match takes the current Hp before a slash, and a minus sign is allowed for a fallen
        // mercenary. For example, "A lv:1 : 97/109 Exp:0\nB lv:1 : -3/80 Exp:0" gives [97, -3].
        return Regex.Matches(status, @": (-?\d+)/\d+").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void SeededRunsKeepTheirStepsAlignedAndEndAsTheirLastBattle()
    {
        using (var p = new Play())
        {
            var save = DataManager.GetSaveData();
            var mercenary = save.AddMercenary(save.NewMercenary());
            var stages = DataManager.GetStageData().m_StageData;
            // Six seeds, every stage and difficulties 0 and 5 are each run through the coroutine
            // directly, so no UI path is needed.
            int wins = 0, losses = 0;
            for (int seed = 1; seed <= 6; seed++)
            foreach (var stage in stages)
            foreach (int difficulty in new[] { 0, 5 })
            {
                // Seeding each run on its own keeps every combination repeatable, whatever ran
                // before it.
                UnityEngine.Random.InitState(seed);
                var run = DataManager.GetFighting().FightingStart(new List<Mercenary> { mercenary }, stage.StageName, 1, difficulty, null);
                while (run.MoveNext()) { }
                var log = save.GetSetOffLog[0];
                var process = log.GetLogRecords.FightingProcess;

                // Each step has one time, one compiled log line, one status text and one encounter
                // type, so all four arrays must match in length.
                int steps = process.TimeData.Length;
                Assert.Equal(steps, process.LogCompiled.Length);
                Assert.Equal(steps, process.MercenaryStatus.Length);
                Assert.Equal(steps, process.EncounterType.Length);
                // Every run ends on a Leave step and meets at least one battle.
                Assert.Equal(EncounterType.Leave, process.EncounterType[steps - 1]);
                Assert.Contains(EncounterType.Battle, process.EncounterType);
                for (int i = 1; i < steps; i++) Assert.True(process.TimeData[i - 1].Time <= process.TimeData[i].Time);

                // A run is a win exactly when someone is above 0 Hp at the last step, and the last
                // log line names that outcome.
                bool survivors = Hp(process.MercenaryStatus[steps - 1]).Any(hp => hp > 0);
                Assert.Equal(survivors, process.IsWin());
                Assert.Contains(Localization.Get(process.IsWin() ? "ExploringSuccess" : "ExploringFail"), process.LogCompiled[steps - 1]);
                if (process.IsWin()) wins++;
                else
                {
                    losses++;
                    // A loss carries no drops, either as null or as an empty array.
                    Assert.True(log.DropData == null || log.DropData.Length == 0);
                }
                // ReturnUpgrade returns true the first time and false for a second claim of the
                // same log, so a log cannot be paid out twice. The claim also frees slot 0 for the
                // next run.
                Assert.True(save.ReturnUpgrade(log));
                Assert.False(save.ReturnUpgrade(log));
            }
            // Both outcomes must occur somewhere in the grid, so the win and loss branches above
            // are both exercised.
            Assert.True(wins > 0 && losses > 0);

            // A stage whose floors may roll no battle: the first floor (no boss) has none and is a
            // win; the third still meets its boss.
            var first = stages[0];
            // The shared stage data is changed in place, so the battle range is saved here and
            // restored in finally for later tests.
            int min = first.BattleRangeMin, max = first.BattleRangeMax;
            first.BattleRangeMin = 0;
            first.BattleRangeMax = 0;
            try
            {
                foreach (int floor in new[] { 1, 3 })
                {
                    var run = DataManager.GetFighting().FightingStart(new List<Mercenary> { mercenary }, first.StageName, floor, 0, null);
                    while (run.MoveNext()) { }
                    var log = save.GetSetOffLog[0];
                    // With both bounds at 0 no random battle is rolled; floor 3 still has exactly
                    // one battle, its boss.
                    Assert.Equal(floor == 3 ? 1 : 0, log.GetLogRecords.EncounterType.Count(t => t == EncounterType.Battle));
                    // Floor 1, with no battle, must be a win, while floor 3 may end either way.
                    Assert.True(floor == 3 || log.GetLogRecords.FightingProcess.IsWin());
                    Assert.True(save.ReturnUpgrade(log));
                }
            }
            finally
            {
                first.BattleRangeMax = max;
                first.BattleRangeMin = min;
            }
            // Every run above was claimed, so the mercenary ends back at camp.
            Assert.False(mercenary.Explore);
            p.NoErrors();
        }
    }
}
