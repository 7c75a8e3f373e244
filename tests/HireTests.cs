// Jobs of the employment and team screens, and the rules they rest on.
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests start with ToEmployment, which leaves the player on the Employment page with a chosen
/// sum added to the fresh save's money.
/// </summary>
public class HireTests
{
    const string Employment = "UIEmploymentWindow/";

    /// <summary>A first launch up to the Employment page that the language pick opens, with this much money.</summary>
    static SaveData ToEmployment(Play p, int money)
    {
        p.Do("click Start");
        p.Do("click Language1");
        var save = DataManager.GetSaveData();
        save.AddMoney(money);
        return save;
    }

    /// <summary>
    /// Transform.Find takes a slash path below Root; it returns null when the widget is absent, and
    /// then Text and Base throw.
    /// </summary>
    static Transform At(Play p, string path) { return p.Root.transform.Find(path); }

    static string Text(Play p, string path) { return At(p, path).GetComponent<UILabel>().text; }

    /// <summary>
    /// Base reads a stat's rolled value without bought points, from Stats/&lt;stat&gt;/Value.
    /// </summary>
    static int Base(Play p, string stat) { return int.Parse(Text(p, Employment + "Stats/" + stat + "/Value")); }

    static void SetLevel(SaveData save, int level)
    {
        // m_PlayerLevel is private and is set by reflection, because the roster limit follows the
        // player level.
        typeof(SaveData).GetField("m_PlayerLevel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(save, level);
    }

    [Fact]
    public void HiringPaysTheTotalAndKeepsTheMercenaryWithBoughtPointsAndStarterGear()
    {
        using var p = new Play();
        var save = ToEmployment(p, 20000);
        string name = Text(p, Employment + "Name");
        int str = Base(p, "Str"), dex = Base(p, "Dex");
        p.Do("click Str/Add");
        p.Do("click Str/Add");
        p.Do("click Dex/Add");
        // A bought point costs 1000 under the default contract, as the ReRoll test shows, and 3000
        // under the 14-day one. Three points therefore total 9000, leaving 11000 of the 20000.
        p.Do("pick Contract " + Localization.Get("14day"));
        Assert.Equal("3000x3:", Text(p, Employment + "Price"));
        Assert.Equal("=9000", Text(p, Employment + "Total"));
        p.Do("click Hire");
        Assert.Contains("UIMenuWindow/Money  Label  \"11000\"", p.Screen);
        Assert.Contains("UITeamWindow/Row1/Name  Label  \"" + name + " Lv1\"", p.Screen);
        // With the level-1 limit of one mercenary reached, the Team page hides Hire.
        Assert.DoesNotContain("UITeamWindow/Hire", p.Screen);

        // After the restart the mercenary comes from storage with its rolled stats plus the bought
        // points, a contract ending 14 days from today, a weapon and an armour.
        p.Boot();
        var m = DataManager.GetSaveData().Mercenarys[0];
        Assert.Equal(11000, DataManager.GetSaveData().Money);
        Assert.Equal(name, m.Name);
        Assert.Equal(str + 2, m.Str);
        Assert.Equal(dex + 1, m.Dex);
        Assert.Equal(System.DateTime.Now.Date.AddDays(14), m.ContractTime.Date);
        Assert.False(m.GetEquipment(EquipmentType.Weapon).IsNull);
        Assert.False(m.GetEquipment(EquipmentType.Armor).IsNull);
        p.NoErrors();
    }

    [Fact]
    public void AHireBeyondTheMoneyIsRefused()
    {
        using var p = new Play();
        var save = ToEmployment(p, 1500);
        p.Do("click Luk/Add");
        // With 1500 money one Luk point at 1000 is affordable and the total stays white; a second
        // point makes 2000 and turns it red.
        Assert.Equal(Color.white, At(p, Employment + "Total").GetComponent<UILabel>().color);
        p.Do("click Luk/Add");
        Assert.Equal(Color.red, At(p, Employment + "Total").GetComponent<UILabel>().color);
        // Hire then opens the NoMoney message and leaves the money and roster unchanged.
        p.Do("click Hire");
        Assert.Contains("YesModalViewWindow/Text  Label  \"" + Localization.Get("NoMoney") + "\"", p.Screen);
        Assert.Equal(1500, save.Money);
        Assert.Empty(save.Mercenarys);
        p.Do("click OK");
        Assert.Contains(Employment + "Hire", p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void ReRollClearsTheBoughtPointsAndBackReturnsToTeam()
    {
        using var p = new Play();
        ToEmployment(p, 0);
        p.Do("click Str/Add");
        Assert.Equal("=1000", Text(p, Employment + "Total"));
        // ReRoll sets the bought points back to +0 and the total to 0.
        p.Do("click ReRoll");
        Assert.Equal("+0", Text(p, Employment + "Stats/Str/Plus"));
        Assert.Equal("=0", Text(p, Employment + "Total"));
        p.Do("click Back");
        Assert.Contains("UITeamWindow/Hire", p.Screen);
        Assert.DoesNotContain(Employment, p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void DismissingGivesTheLoyaltyAsExpAndPutsTheGearInTheBag()
    {
        using var p = new Play();
        var save = ToEmployment(p, 0);
        // With no points bought the total is 0, so a save with no money can still hire.
        p.Do("click Hire");
        var m = save.Mercenarys[0];
        m.SetLoyalty(30);
        var weapon = m.GetEquipment(EquipmentType.Weapon);
        var armor = m.GetEquipment(EquipmentType.Armor);
        p.Do("click Row1/Dismiss");
        p.Do("click Yes");
        // Dismissing pays the loyalty, 30 here, as player exp and reports it in the message.
        Assert.Contains("\"" + Localization.Get("GetExp") + "30\"", p.Screen);
        p.Do("click OK");
        Assert.Contains("UITeamWindow/Hire", p.Screen);
        Assert.DoesNotContain("Row1/Dismiss", p.Screen);

        p.Boot();
        save = DataManager.GetSaveData();
        Assert.Empty(save.Mercenarys);
        Assert.Equal(30, save.Exp);
        // The mercenary's weapon and armour go to the bag in that order and keep their IDs.
        Assert.Equal(new[] { weapon.ID, armor.ID }, save.EquipmentDatas.ConvertAll(e => e.ID).ToArray());
        p.NoErrors();
    }

    [Fact]
    public void HoldingAPlusButtonRepeatsUpToTheCapsAndStopsOnRelease()
    {
        using var p = new Play();
        var save = ToEmployment(p, 0);
        var add = UIEventListener.Get(At(p, Employment + "Stats/Str/Add").gameObject);
        // onPress is called directly to press and hold the Str plus button without a pointer.
        add.onPress(add.gameObject, true);
        p.Run(2.5f);
        int held = int.Parse(Text(p, Employment + "Stats/Str/Plus"));
        // After 2.5 s of holding, repeats have added between 2 and 5 points; the range leaves room
        // for frame timing.
        Assert.InRange(held, 2, 5);
        p.Run(30);
        add.onPress(add.gameObject, false);
        // Thirty more seconds stop at MaxValue minus the rolled Str, so base plus bought points
        // never pass MaxValue, and two seconds after release add nothing.
        Assert.Equal("+" + (save.MaxValue - Base(p, "Str")), Text(p, Employment + "Stats/Str/Plus"));
        p.Run(2);
        Assert.Equal("+" + (save.MaxValue - Base(p, "Str")), Text(p, Employment + "Stats/Str/Plus"));

        // The points bought across all stats never pass the cap either.
        foreach (var stat in new[] { "Int", "Dex", "Luk" })
        {
            var l = UIEventListener.Get(At(p, Employment + "Stats/" + stat + "/Add").gameObject);
            l.onPress(l.gameObject, true);
            p.Run(30);
            l.onPress(l.gameObject, false);
        }
        // After Int, Dex and Luk are filled the same way, the total is MaxValue points at 1000
        // each.
        Assert.Equal(string.Format("={0}", save.MaxValue * 1000), Text(p, Employment + "Total"));
        p.NoErrors();
    }

    [Fact]
    public void StarterGearIsACopyOfTheCatalog()
    {
        using var p = new Play();
        var save = DataManager.GetSaveData();
        var m = save.AddMercenary(save.NewMercenary());
        var weapon = m.GetEquipment(EquipmentType.Weapon);
        var catalog = (EquipmentData)DataManager.FindIDObject(weapon.ID);
        Assert.NotSame(catalog, weapon);
        Assert.NotSame(DataManager.GetEquipmentData().GetEquipmentData(EquipmentType.Armor)[0], m.GetEquipment(EquipmentType.Armor));
        // Strengthening the mercenary's weapon to 1 leaves the catalog entry found by its ID at 0,
        // so the gear is a separate object.
        weapon.SetStrengthen(weapon, 1);
        Assert.Equal(1, weapon.Strengthen);
        Assert.Equal(0, catalog.Strengthen);
        p.NoErrors();
    }

    [Fact]
    public void AMercenarySavedWithoutAContractTimeShowsAnOpenContract()
    {
        using var p = new Play();
        ToEmployment(p, 0);
        p.Do("click Hire");
        DataManager.Save();
        // The stored JSON under the SaveData key is edited to remove the m_ContractTime object
        // before the restart loads it.
        PlayerPrefs.SetString("SaveData", Regex.Replace(PlayerPrefs.GetString("SaveData"), ",\"m_ContractTime\":{[^}]*}", ""));
        p.Boot();
        p.Do("click Start");
        p.Do("click Tabs/Team");
        // Such a mercenary shows an Indefinite contract and is still actionable.
        Assert.Contains("Row1/Contract  Label  \"" + Localization.Get("ContractTime") + ":" + Localization.Get("Indefinite") + "\"", p.Screen);
        Assert.True(DataManager.GetSaveData().Mercenarys[0].Actionable);
        p.NoErrors();
    }

    [Fact]
    public void TheHireButtonHidesWhenTheRosterIsFull()
    {
        using var p = new Play();
        var save = ToEmployment(p, 0);
        // Each pair gives a player level and its roster limit: level 1 allows 1, level 2 allows 2,
        // level 4 allows 3.
        foreach (var (level, limit) in new[] { (1, 1), (2, 2), (4, 3) })
        {
            SetLevel(save, level);
            while (save.Mercenarys.Count < limit - 1) save.AddMercenary(save.NewMercenary());
            p.Do("click Tabs/Team");
            Assert.Contains("UITeamWindow/Hire", p.Screen);
            save.AddMercenary(save.NewMercenary());
            // Leaving and re-entering Team refreshes the page after the direct add, and Hire then
            // disappears with the last row filled.
            p.Do("click Tabs/Campsite");
            p.Do("click Tabs/Team");
            Assert.DoesNotContain("UITeamWindow/Hire", p.Screen);
            Assert.Contains("UITeamWindow/Row" + limit + "/Dismiss", p.Screen);
        }
        p.NoErrors();
    }
}
