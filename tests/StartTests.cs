// Tests of the start: boot, the title, the first-launch language choice, the menu bar and the tables the boot checks.
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>Title tap, then the language picked on the first launch, as a player does it.</summary>
    static void FirstLaunch(Play p, string languageButton)
    {
        p.Do("click Start");
        p.Do("click " + languageButton);
        // One second of running lets the chosen language apply and the menu open.
        p.Run(1);
    }

    [Fact]
    public void FirstLaunchTitleLeadsToTheLanguagesAndAPickOpensTheMenuOnTeam()
    {
        using (var p = new Play())
        {
            // A fresh Play shows the title with its Start button and no menu.
            Assert.Contains("UIHomePageWindow/Start  Button", p.Screen);
            Assert.DoesNotContain("UIMenuWindow", p.Screen);
            p.Do("click Start");
            // Language1 is English and Language2 is Deutsch, the same order as the language
            // table's LanguageType.
            Assert.Contains("UILanguageWindow/Language1/Label  Label  \"English\"", p.Screen);
            Assert.Contains("UILanguageWindow/Language2/Label  Label  \"Deutsch\"", p.Screen);
            Assert.DoesNotContain("UIMenuWindow", p.Screen);

            p.Do("click Language2");
            p.Run(1);
            string screen = p.Screen;
            Assert.DoesNotContain("UILanguageWindow", screen);
            Assert.DoesNotContain("UIHomePageWindow", screen);
            Assert.Contains("UIMenuWindow/Money  Label  \"0\"", screen);
            Assert.Contains("UIMenuWindow/Level  Label  \"LV1\"", screen);
            // The chosen tab's line ends without "hover", while the other tabs show it. The menu
            // therefore opens on Team.
            Assert.Contains("UIMenuWindow/Tabs/Team  Button\n", screen);
            Assert.Contains("UIMenuWindow/Tabs/Campsite  Button  hover", screen);
            p.NoErrors();
        }
    }

    [Fact]
    public void PickingALanguageSavesItAndClearsFirstEntry()
    {
        using (var p = new Play())
        {
            FirstLaunch(p, "Language2");
            // Booting again inside the same Play reloads from the save, so the checks below show
            // that the pick was stored.
            p.Boot();
            SettingData setting = DataManager.GetSaveData().GetSetting;
            Assert.Equal("Deutsch", setting.Language);
            Assert.False(setting.FirstEntry);
            Assert.Equal("Deutsch", Localization.language);
            p.NoErrors();
        }
    }

    [Fact]
    public void LaterLaunchTitleLeadsToTheCampsiteInTheSavedLanguage()
    {
        using (var p = new Play())
        {
            FirstLaunch(p, "Language2");
            p.Boot();
            p.Do("click Start");
            // A later launch skips the language window and goes straight on.
            Assert.DoesNotContain("UILanguageWindow", p.Screen);
            p.Run(1);
            string screen = p.Screen;
            Assert.DoesNotContain("UIHomePageWindow", screen);
            // After a later launch, the Campsite page opens rather than Team.
            Assert.Contains("UICampsiteWindow/Past  Button", screen);
            Assert.Contains("UIMenuWindow/Tabs/Campsite  Button\n", screen);
            string german = DataManager.GetLanguageData().GetLanguageValue("Deutsch", "NewMercenaryFirst");
            // The German and English values must differ; otherwise the label check could not tell
            // which language is shown.
            Assert.NotEqual(german, DataManager.GetLanguageData().GetLanguageValue("English", "NewMercenaryFirst"));
            Assert.Contains("UICampsiteWindow/NoMercenary  Label  \"" + german + "\"", screen);
            p.NoErrors();
        }
    }

    [Fact]
    public void MenuTabLightsTheChosenPageAndTheExpPopupOpensAndCloses()
    {
        using (var p = new Play())
        {
            FirstLaunch(p, "Language1");
            p.Do("click Tabs/Campsite");
            Assert.Contains("UICampsiteWindow/Past  Button", p.Screen);
            Assert.Contains("UIMenuWindow/Tabs/Campsite  Button\n", p.Screen);
            Assert.Contains("UIMenuWindow/Tabs/Team  Button  hover", p.Screen);

            SaveData save = DataManager.GetSaveData();
            p.Do("click Exp");
            // The popup text is built from the save's current Exp and MaxExp.
            Assert.Contains("YesModalViewWindow/Text  Label  \"Exp:" + save.Exp + "/" + save.MaxExp + "\"", p.Screen);
            p.Do("click OK");
            Assert.DoesNotContain("YesModalViewWindow", p.Screen);
            p.NoErrors();
        }
    }

    [Fact]
    public void AnUnknownLanguageLeavesTheFirstEntry()
    {
        using (var p = new Play())
        {
            SettingData setting = DataManager.GetSaveData().GetSetting;
            // An unknown name returns false and leaves FirstEntry set, while a known one returns
            // true and clears it.
            Assert.False(setting.ChangeLanguage("Klingon", false));
            Assert.True(setting.FirstEntry);
            Assert.True(setting.ChangeLanguage("Deutsch", false));
            Assert.False(setting.FirstEntry);
        }
    }

    [Fact]
    public void EveryTableTheBootChecksLoads()
    {
        // Without booting, every table is still reachable through DataManager.
        using (var p = new Play(boot: false))
        {
            Assert.NotEmpty(DataManager.GetEquipmentData().GetEquipmentData(EquipmentType.Weapon));
            Assert.NotEmpty(DataManager.GetEquipmentData().GetEquipmentData(EquipmentType.Armor));
            Assert.NotEmpty(DataManager.GetEquipmentData().GetEquipmentData(EquipmentType.Accessory));
            Assert.NotEmpty(DataManager.GetEventData().GetEventData);
            Assert.NotEmpty(DataManager.GetSkillData().GetSkillData);
            Assert.NotEmpty(DataManager.GetStageData().m_StageData);
            Assert.NotEmpty(DataManager.GetUnitData(UnitType.Mercenary).UnitData);
            Assert.NotEmpty(DataManager.GetUnitData(UnitType.Enemy).UnitData);
            // Order matters here: English first, then Deutsch.
            Assert.Equal(new[] { "English", "Deutsch" }, DataManager.GetLanguageData().LanguageType);
            Assert.NotNull(DataManager.GetSaveData());
            Assert.NotNull(Singleton<AudioManager>.Instance);
        }
    }
}
