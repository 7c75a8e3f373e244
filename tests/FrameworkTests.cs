// Tests of the classes that the game's windows and save rest on (UIManager's page stack, the save).
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// The money and Bgm written before Save must come back on a new SaveData after Boot reloads
    /// the same folder. NotSame shows the values were read from storage.
    /// </summary>
    [Fact]
    public void SaveRoundTripKeepsMoneyAndSettings()
    {
        using (var p = new Play())
        {
            var save = DataManager.GetSaveData();
            save.AddMoney(1234);
            save.GetSetting.Bgm = 0.25f;
            DataManager.Save();

            p.Boot();
            var loaded = DataManager.GetSaveData();
            Assert.NotSame(save, loaded);
            Assert.Equal(1234, loaded.Money);
            Assert.Equal(0.25f, loaded.GetSetting.Bgm);
            p.NoErrors();
        }
    }

    /// <summary>
    /// Showing Team hides Campsite, and hiding Team brings Campsite back; a second of frames after
    /// each call lets the change reach the screen.
    /// </summary>
    [Fact]
    public void ShowingAPageHidesTheOneBeforeAndHidingBringsItBack()
    {
        using (var p = new Play())
        {
            var ui = Singleton<UIManager>.Instance;
            ui.ShowWindow<UICampsiteWindow>();
            p.Run(1);
            Assert.Contains("UICampsiteWindow", p.Screen);
            ui.ShowWindow<UITeamWindow>();
            p.Run(1);
            Assert.DoesNotContain("UICampsiteWindow", p.Screen);
            Assert.Contains("UITeamWindow", p.Screen);
            ui.HideWindow<UITeamWindow>();
            p.Run(1);
            Assert.DoesNotContain("UITeamWindow", p.Screen);
            Assert.Contains("UICampsiteWindow", p.Screen);
            p.NoErrors();
        }
    }

    [Fact]
    public void TheExitButtonAsksThenQuits()
    {
        using (var p = new Play())
        {
            p.Do("click Exit");
            Assert.Contains(Localization.Get("QuitGame"), p.Screen);
            Assert.False(Application.quitRequested);
            p.Do("click Yes");
            Assert.True(Application.quitRequested);
            // quitRequested is static, so it is reset here to keep it from carrying into later
            // tests.
            Application.quitRequested = false;
            p.NoErrors();
        }
    }
}
