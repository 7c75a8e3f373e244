// Tests of the settings page: language, return reminders and volumes, as the player sets them.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SettingTests
{
    /// <summary>
    /// This goes from the title through the language pick to the Setting tab, with two seconds of
    /// frames after each step that loads a page.
    /// </summary>
    static void OpenSetting(Play p)
    {
        p.Do("click Start");
        p.Run(2);
        p.Do("click Language1");
        p.Run(2);
        p.Do("click Tabs/Setting");
    }

    [Fact]
    public void PickingALanguageSwitchesTheTextsAndIsSaved()
    {
        using (var p = new Play())
        {
            OpenSetting(p);
            // Picking German switches Localization at once, so guide01 resolves in German and the
            // popup lists its own options translated.
            p.Do("pick Language German");
            Assert.Equal("Deutsch", Localization.language);
            Assert.Equal("Anwerben", Localization.Get("guide01"));
            Assert.Contains("PopupList  Deutsch  [Englisch | Deutsch]", p.Screen);

            // After the restart, the language is read from the save and applied again.
            p.Boot();
            Assert.Equal("Deutsch", DataManager.GetSaveData().GetSetting.Language);
            Assert.Equal("Deutsch", Localization.language);
            p.NoErrors();
        }
    }

    [Fact]
    public void TheReminderSchedulesOneNotificationForAPendingExpeditionAndClearingRemovesIt()
    {
        using (var p = new Play())
        {
            var save = DataManager.GetSaveData();
            var hired = save.AddMercenary(save.NewMercenary());
            var fighting = DataManager.GetFighting();
            // StartCoroutine runs the expedition in frames, so it is still pending when the
            // reminder is turned on; 0.1 s lets it begin.
            fighting.StartCoroutine(fighting.FightingStart(new List<Mercenary> { hired }, "GreenwoodTrail", 3, save.StageDifficulty("GreenwoodTrail", -5), null));
            p.Run(0.1f);
            // The reminder is switched off and the scheduled list cleared first, so the toggle
            // below turns it on and only its own notification counts.
            save.GetSetting.ReturnPrompt = false;
            LocalNotification.ClearNotifications();
            OpenSetting(p);

            p.Do("toggle Reminder");
            // Exactly one notification is scheduled for the single pending run; it names the
            // mercenary and is due later.
            var sent = Assert.Single(LocalNotification.Scheduled);
            Assert.Contains(hired.GetName, sent.Message);
            Assert.True(sent.Delay > System.TimeSpan.Zero);

            // Toggling again removes the notification, and the off state survives a restart.
            p.Do("toggle Reminder");
            Assert.Empty(LocalNotification.Scheduled);
            p.Boot();
            Assert.False(DataManager.GetSaveData().GetSetting.ReturnPrompt);
            p.NoErrors();
        }
    }

    [Fact]
    public void TheVolumeSlidersSetTheCategoryVolumes()
    {
        using (var p = new Play())
        {
            OpenSetting(p);
            var am = Singleton<AudioManager>.Instance;
            p.Do("slide Music 0.4");
            p.Do("slide Sound 0");
            Assert.Equal(0.4f, am.CategoryVolumes(AudioManager.CategoryType.Background), 3);
            // Sound at 0 sets both the Sound and UI categories to 0.001 rather than 0, while the
            // saved setting stays at 0.
            Assert.Equal(0.001f, am.CategoryVolumes(AudioManager.CategoryType.Sound), 4);
            Assert.Equal(0.001f, am.CategoryVolumes(AudioManager.CategoryType.UI), 4);
            Assert.Equal(0f, DataManager.GetSaveData().GetSetting.Sound);

            // After the restart, the music volume is applied again from the saved Bgm.
            p.Boot();
            Assert.Equal(0.4f, Singleton<AudioManager>.Instance.CategoryVolumes(AudioManager.CategoryType.Background), 3);
            Assert.Equal(0.4f, DataManager.GetSaveData().GetSetting.Bgm, 3);
            p.NoErrors();
        }
    }
}
