// Music, interface sounds and effects: what the player hears and sees start, and the pools behind them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    /// <summary>Runs the action with the player's "sound:"/"effect:" lines caught, and returns them.</summary>
    internal static string Lines(Action action)
    {
        // Console.Out is swapped for a StringWriter so everything the game writes during the
        // action lands in it. The finally puts the old writer back even when an assertion inside
        // the action throws, so later output is not swallowed.
        var old = Console.Out;
        var lines = new StringWriter();
        Console.SetOut(lines);
        try { action(); }
        finally { Console.SetOut(old); }
        // Carriage returns are dropped so the text splits on '\n' the same way on every platform,
        // and checks can match an exact "...\n" ending.
        return lines.ToString().Replace("\r", "");
    }

    static int Count(string lines, string line)
    {
        // Only whole lines count, so "sound: Menu (silent)" is not counted as "sound: Menu".
        return lines.Split('\n').Count(l => l == line);
    }

    static void FirstLaunch(Play p)
    {
        p.Do("click Start");
        p.Do("click Language1");
        // One second of running lets the title transition end and the menu open before the
        // caller's own steps.
        p.Run(1);
    }

    /// <summary>
    /// The singleton is read on each access rather than kept, so a test that reboots still reads
    /// whatever instance is current then.
    /// </summary>
    static AudioManager Audio { get { return Singleton<AudioManager>.Instance; } }

    [Fact]
    public void TheMenuMusicStartsWithTheMenuAndIsNotRestartedWhenTheMenuComesBack()
    {
        using var p = new Play();
        string lines = Lines(() =>
        {
            FirstLaunch(p);
            p.Do("click Tabs/Team");
            // Asking for the menu music again while it already plays must neither restart nor stop
            // it.
            UIMenuWindow.PlayMusic();
            p.Run(3);
        });
        // Count is used rather than Contains because a second "sound: Menu" line would mean the
        // track was restarted.
        Assert.Equal(1, Count(lines, "sound: Menu"));
        Assert.DoesNotContain("sound stopped: Menu", lines);
        Assert.True(Audio.IsPlaying("Menu", AudioManager.CategoryType.Background));
        p.NoErrors();
    }

    [Fact]
    public void TheStageMusicPlaysWithTheExpeditionViewAndTheMenuMusicComesBackAfter()
    {
        using var p = new Play();
        FirstLaunch(p);
        p.Do("click Hire");
        p.Do("click Tabs/Campsite");
        p.Do("toggle Merc1");
        p.Do("pick Stage GreenwoodTrail");
        p.Do("pick Floor 1F 00:00");
        // Only the Go click and half a second are captured, so the stage music's start and the
        // menu music's stop are both seen within that switch.
        string lines = Lines(() => { p.Do("click Go"); p.Run(0.5f); });
        Assert.Contains("UIFightingWindow", p.Screen);
        // The "\n" ending makes the match exact, so a silent or differently named line would not
        // pass.
        Assert.Contains("sound: Bgm_Stage01\n", lines);
        Assert.Contains("sound stopped: Menu\n", lines);

        p.Run(3);
        lines = Lines(() => p.Do("click Tabs/Team"));
        Assert.DoesNotContain("UIFightingWindow", p.Screen);
        Assert.Contains("sound: Menu\n", lines);
        Assert.Contains("sound stopped: Bgm_Stage01\n", lines);
        p.NoErrors();
    }

    [Fact]
    public void TheTitleTransitionEffectPlaysAndEndsWithItsLifetime()
    {
        using var p = new Play();
        string lines = Lines(() => FirstLaunch(p));
        Assert.Contains("effect: sfx_turn_02", lines);
        // FindObjectOfType skips inactive objects, so null here means no effect is still live one
        // second after the tap.
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameSFX>());
        p.NoErrors();
    }

    [Fact]
    public void MenuTabsPlayTheirClickSound()
    {
        using var p = new Play();
        FirstLaunch(p);
        string lines = Lines(() => p.Do("click Tabs/Team"));
        Assert.Contains("sound: UI_click\n", lines);
        p.NoErrors();
    }

    [Fact]
    public void AZeroVolumeSettingPlaysItsCategorySilentlyAlsoAfterARestart()
    {
        using var p = new Play();
        FirstLaunch(p);
        p.Do("click Tabs/Setting");
        // A sound slider at 0 still plays UI clips, but they are logged with "(silent)".
        p.Do("slide Sound 0");
        string lines = Lines(() => p.Do("click Tabs/Team"));
        Assert.Contains("sound: UI_click (silent)", lines);
        p.Do("click Tabs/Setting");
        // Music is also set to 0 before the reboot, so the second half checks that both settings
        // survive the restart.
        p.Do("slide Music 0");

        // After the reboot only the Start tap is needed, because the language was already picked
        // on the first launch.
        p.Boot();
        lines = Lines(() =>
        {
            p.Do("click Start");
            p.Run(1);
            p.Do("click Tabs/Team");
        });
        Assert.Contains("sound: Menu (silent)", lines);
        Assert.Contains("sound: UI_click (silent)", lines);
        Assert.Equal(0, Audio.CategoryVolumes(AudioManager.CategoryType.UI));
        p.NoErrors();
    }

    [Fact]
    public void AStrengthenFailurePlaysTheFailSoundEvenWhilePaused()
    {
        using var p = new Play();
        FirstLaunch(p);
        var save = DataManager.GetSaveData();
        // The non-public player level is written through reflection. If the field name stops
        // matching, GetField returns null and SetValue then throws.
        typeof(SaveData).GetField("m_PlayerLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(save, 2);
        var m = save.AddMercenary(save.NewMercenary());
        save.AddItem(new ItemData((ItemData)DataManager.FindIDObject("Item_StrengthenStone")));
        // Single() requires exactly one item in the bag. A chance of 0 makes the attempt fail, so
        // only the fail sound may play.
        save.ItemDatas.Single().StrengthenChance = 0;
        // The window is told which mercenary to show before it is opened.
        UIManager.Window<UIEquipmentWindow>().SetMercenaryAction(() => m);
        Singleton<UIManager>.Instance.ShowWindow<UIEquipmentWindow>();
        p.Run(1);
        p.Do("click Weapon/Strengthen");
        p.Do("click Material");
        p.Do("click UIItemBagWindow/List/Grid/UIEquipmentContent");

        // Fighting replays pause the game with timeScale 0; the result sound counts real time.
        Time.timeScale = 0;
        string lines;
        try { lines = Lines(() => { p.Do("click Apply"); p.Run(0.2f); }); }
        finally { Time.timeScale = 1; }
        Assert.Contains("sound: UI_fail\n", lines);
        Assert.DoesNotContain("UI_success", lines);
        p.NoErrors();
    }

    [Fact]
    public void PlayWithIgnoreSameStartsNoSecondCopyOfAPlayingClip()
    {
        using var p = new Play();
        var first = Audio.Play("Music0_96", AudioManager.CategoryType.UI);
        string lines = Lines(() =>
        {
            // With IgnoreSame, a second request for a clip already playing in that category
            // returns null and prints nothing.
            Assert.Null(Audio.Play("Music0_96", AudioManager.CategoryType.UI, PlayAudioOptions.IgnoreSame));
            p.Run(0.1f);
        });
        Assert.Equal("", lines);
        // Get still returns the first copy, so nothing replaced it.
        Assert.Same(first, Audio.Get("Music0_96", AudioManager.CategoryType.UI));

        // Once the first copy has ended, the same call plays again.
        p.Run(0.5f);
        lines = Lines(() => Assert.NotNull(Audio.Play("Music0_96", AudioManager.CategoryType.UI, PlayAudioOptions.IgnoreSame)));
        Assert.Equal("sound: Music0_96\n", lines);
        p.NoErrors();
    }

    [Fact]
    public void AOneShotFreesItsAudioObjectAfterItsLength()
    {
        using var p = new Play();
        var shot = Audio.Play("UI_fail", AudioManager.CategoryType.UI);
        p.Run(0.45f);
        // UI_fail still plays at 0.45 s, and the next check has it ended by 0.55 s, so its length
        // lies between the two.
        Assert.True(Audio.IsPlaying("UI_fail"));
        Assert.Same(Audio.transform, shot.transform.parent);

        p.Run(0.1f);
        Assert.False(Audio.IsPlaying("UI_fail"));
        // An ended one-shot is moved under InactivatedObjects, out of the manager's own transform.
        Assert.Same(Audio.InactivatedObjects.transform, shot.transform.parent);
        // The next one-shot gets the very object the ended one freed, so pooled objects are
        // reused.
        Assert.Same(shot, Audio.Play("UI_success", AudioManager.CategoryType.UI));
        p.NoErrors();
    }

    [Fact]
    public void PlayMusicFadesTheOldTrackOutAndFreesIt()
    {
        using var p = new Play();
        var menu = Audio.PlayMusic("Menu", true);
        p.Run(1);
        string lines = Lines(() =>
        {
            // With 0.5 as the third argument, the old track is still heard at 0.4 s and has
            // stopped by 0.6 s.
            Audio.PlayMusic("Bgm_Stage01", true, 0.5f);
            p.Run(0.4f);
            Assert.True(Audio.IsPlaying("Menu"));
            p.Run(0.2f);
        });
        // The new track's start is printed before the old one's stop, and nothing else is printed.
        Assert.Equal("sound: Bgm_Stage01\nsound stopped: Menu\n", lines);
        Assert.False(Audio.IsPlaying("Menu"));
        Assert.Same(Audio.InactivatedObjects.transform, menu.transform.parent);
        p.NoErrors();
    }

    [Fact]
    public void TheModelManagerLoadsTheTypeAskedForAndKeepsOnePerType()
    {
        using var p = new Play();
        var models = ModelManager.Instance;
        Assert.IsType<AudioClip>(models.Load("Sounds/UI/UI_fail", typeof(AudioClip)));
        Assert.IsType<GameObject>(models.Load("Sfx/sfx_hit"));
        // Asking the same path for a ParticleSystem and then for a GameObject again gives each its
        // own type, so loading one type does not replace the other.
        Assert.IsType<ParticleSystem>(models.Load("Sfx/sfx_hit", typeof(ParticleSystem)));
        Assert.IsType<GameObject>(models.Load("Sfx/sfx_hit"));
        p.NoErrors();
    }

    [Fact]
    public void AGameSFXReturnsToItsPoolAfterItsLifetime()
    {
        using var p = new Play();
        var sfx = SFXManager.Instance.Get("Sfx/", "sfx_turn_02", 1);
        string lines = Lines(() => sfx.Play());
        Assert.Equal("effect: sfx_turn_02\n", lines);
        p.Run(0.7f);
        // At 0.7 s the effect is still active, and by 0.9 s it has been deactivated. Its lifetime
        // lies in between.
        Assert.True(sfx.gameObject.activeSelf);

        p.Run(0.2f);
        Assert.False(sfx.gameObject.activeSelf);
        // The pool hands back the same deactivated effect for the same folder and name.
        Assert.Same(sfx, SFXManager.Instance.Get("Sfx/", "sfx_turn_02", 1));
        p.NoErrors();
    }

    [Fact]
    public void AnEffectFollowsTimeSpeedAndHoldsWhilePaused()
    {
        using var p = new Play();
        var sfx = SFXManager.Instance.Get("Sfx/", "sfx_turn_02", 1);
        sfx.Play();
        Time.timeScale = 0;
        // Two paused seconds pass without ending the effect, because its timer follows scaled
        // time. The finally restores the scale so later tests run normally.
        try { p.Run(2); }
        finally { Time.timeScale = 1; }
        Assert.True(sfx.gameObject.activeSelf);

        sfx.timer.Speed = 2;
        // Timer speed is passed on to each particle system's simulation speed.
        Assert.Equal(2, sfx.GetParticles()[0].main.simulationSpeed);
        p.Run(0.45f);
        // At speed 2, 0.45 s of running is 0.9 s of effect time, past the lifetime seen above.
        Assert.False(sfx.gameObject.activeSelf);
        p.NoErrors();
    }
}
