// Jobs of the item bag: filters, the entry popup, selling pieces and items, batch sale, and the rules they rest on.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BagTests
{
    /// <summary>
    /// The first row's path has no number suffix and later rows carry "#2", "#3" and so on, so Row
    /// alone picks the top row and Row + "#4" picks the fourth.
    /// </summary>
    const string Row = "List/Grid/UIEquipmentContent";

    /// <summary>A piece as the save keeps it, with the given skills (ids) at level 1.</summary>
    static void Piece(SaveData save, string id, params string[] skills)
    {
        // Each call adds one weapon or armour piece at skill level 1, with the strengthen cap set
        // to 5.
        var piece = EquipmentSave.Default;
        piece.m_ID = id;
        piece.m_StrengthenMax = 5;
        // The array always has three slots, so a piece takes at most three skills. Slots past the
        // given skills keep default values; the Iron Axe has all three empty.
        piece.m_SkillSave = new SkillSave[3];
        for (int i = 0; i < skills.Length; i++)
        {
            piece.m_SkillSave[i].m_ID = skills[i];
            piece.m_SkillSave[i].m_Level = 1;
        }
        // The save stores the Equipment built from the save record, as a freshly loaded save would
        // hold it.
        save.AddItem(piece.GetEquipment());
    }

    /// <summary>A first launch whose bag holds four weapons (Near: Short Sword, Iron Axe; Mag: Oak Staff; Far: Hunting
    /// Bow), two armours, a ring, 5 Old Coins and 2 Strengthen Stones; then the menu's Item tab, as a player opens it.</summary>
    static SaveData Bag(Play p, int level = 1)
    {
        // The same SaveData instance is returned, and the UI changes it in place. Tests read Money
        // and the lists from it without reloading.
        var save = DataManager.GetSaveData();
        // The player level is a private field, so it is set by reflection before Start. Lock tests
        // leave it at 1; strengthen tests raise it to the unlock level.
        typeof(SaveData).GetField("m_PlayerLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(save, level);
        Piece(save, "Weapon_ShortSword", "Skill_Might");
        Piece(save, "Weapon_OakStaff", "Skill_Arcana", "Skill_KeenEye");
        Piece(save, "Weapon_HuntingBow", "Skill_Evasion");
        Piece(save, "Weapon_IronAxe");
        Piece(save, "Armor_Cloth", "Skill_Vigor");
        Piece(save, "Armor_Leather", "Skill_Bulwark");
        Piece(save, "Acc_CopperRing", "Skill_KeenEye");
        // Each AddItem call adds one unit from a fresh copy of the table entry. Units with the
        // same ID merge into one stack, which shows as "Old Coin X 5".
        for (int i = 0; i < 5; i++) save.AddItem(new ItemData((ItemData)DataManager.FindIDObject("Item_OldCoin")));
        for (int i = 0; i < 2; i++) save.AddItem(new ItemData((ItemData)DataManager.FindIDObject("Item_StrengthenStone")));
        p.Do("click Start");
        p.Do("click Language1");
        p.Do("click UIMenuWindow/Tabs/Item");
        return save;
    }

    /// <summary>The names on the bag's rows, top to bottom.</summary>
    static string[] Rows(Play p)
    {
        // Group 2 captures the quoted text of each row's Name label, in screen order. The optional
        // group lets the unsuffixed first row match too.
        return Regex.Matches(p.Screen, "UIBagListWindow/" + Row + "(#\\d+)?/Name  Label  \"(.*)\"")
            .Select(m => m.Groups[2].Value).ToArray();
    }

    [Fact]
    public void EachFilterListsTheEntriesItMeans()
    {
        using var p = new Play();
        Bag(p);
        // The Item tab opens on weapons with the All filter, and the rows keep the order in which
        // Bag added the pieces.
        Assert.Equal(new[] { "Short Sword", "Oak Staff", "Hunting Bow", "Iron Axe" }, Rows(p));
        p.Do("click Filters/Near");
        Assert.Equal(new[] { "Short Sword", "Iron Axe" }, Rows(p));
        p.Do("click Filters/Far");
        Assert.Equal(new[] { "Hunting Bow" }, Rows(p));
        p.Do("click Filters/Mag");
        Assert.Equal(new[] { "Oak Staff" }, Rows(p));
        p.Do("click Filters/SkillA");
        // Rows are sorted before the compare, so the test fixes only which pieces match each skill
        // filter, not their order.
        Assert.Equal(new[] { "Oak Staff", "Short Sword" }, Rows(p).OrderBy(n => n));
        p.Do("click Filters/SkillB");
        Assert.Equal(new[] { "Hunting Bow", "Oak Staff" }, Rows(p).OrderBy(n => n));

        // Another tab starts from All and offers only the skill filters.
        p.Do("click Kinds/Armor");
        Assert.Equal(new[] { "Cloth Armor", "Leather Armor" }, Rows(p));
        Assert.DoesNotContain("Filters/Near", p.Screen);
        p.Do("click Filters/SkillB");
        Assert.Equal(new[] { "Leather Armor" }, Rows(p));
        p.Do("click Kinds/Accessory");
        Assert.Equal(new[] { "Copper Ring" }, Rows(p));

        p.Do("click Kinds/Item");
        Assert.Equal(new[] { "Old Coin X 5", "Strengthen Stone X 2" }, Rows(p));
        Assert.DoesNotContain("Filters/", p.Screen);
        Assert.DoesNotContain("Batch", p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void SellingAPieceAsksFirstThenPaysItsPrice()
    {
        using var p = new Play();
        var save = Bag(p);
        int money = save.Money;
        p.Do("click " + Row + "#4");
        Assert.Contains("Popup/Back/Grid/Strengthen  Button", p.Screen);
        Assert.Contains("Popup/Back/Grid/Fusion  Button", p.Screen);
        p.Do("click Popup/Back/Grid/Sell");
        Assert.Contains(Localization.Get("ConfirmSale"), p.Screen);
        // Answering No leaves both the money and the row unchanged.
        p.Do("click No");
        Assert.Equal(money, save.Money);
        Assert.Contains("Iron Axe", Rows(p));

        p.Do("click " + Row + "#4");
        p.Do("click Popup/Back/Grid/Sell");
        p.Do("click Yes");
        // The axe's sale price is 260.
        Assert.Equal(money + 260, save.Money);
        Assert.Equal(new[] { "Short Sword", "Oak Staff", "Hunting Bow" }, Rows(p));
        // The menu's money label is refreshed at once, not only the save.
        Assert.Contains("UIMenuWindow/Money  Label  \"" + (money + 260) + "\"", p.Screen);

        // Accessories and items can only be sold.
        p.Do("click Kinds/Accessory");
        p.Do("click " + Row);
        Assert.Contains("Popup/Back/Grid/Sell  Button", p.Screen);
        Assert.DoesNotContain("Popup/Back/Grid/Strengthen", p.Screen);
        Assert.DoesNotContain("Popup/Back/Grid/Fusion", p.Screen);

        // Reloading the scene reads the save back from storage, which shows the sale was written
        // and not only held in memory.
        p.Boot();
        save = DataManager.GetSaveData();
        Assert.Equal(money + 260, save.Money);
        Assert.DoesNotContain(save.EquipmentDatas, e => e.ID == "Weapon_IronAxe");
        p.NoErrors();
    }

    [Fact]
    public void APartialItemSaleLeavesTheRestOfTheStackAndPaysForTheAmount()
    {
        using var p = new Play();
        var save = Bag(p);
        int money = save.Money;
        p.Do("click Kinds/Item");
        p.Do("click " + Row);
        p.Do("click Popup/Back/Grid/Sell");
        // The amount starts at 0, not at the stack size.
        Assert.Contains("UISellItemWindow/Amount  Label  \"0\"", p.Screen);
        // Seven Add clicks on a stack of 5 stop at 5, so Add is capped by the stack's amount.
        for (int i = 0; i < 7; i++) p.Do("click UISellItemWindow/Add");
        Assert.Contains("UISellItemWindow/Amount  Label  \"5\"", p.Screen);
        p.Do("click UISellItemWindow/Sub");
        p.Do("click UISellItemWindow/Sub");
        // 5 - 2 = 3 coins for 900, so each Old Coin sells for 300.
        Assert.Contains("UISellItemWindow/Money  Label  \"900\"", p.Screen);
        p.Do("click UISellItemWindow/Yes");

        Assert.Equal(money + 900, save.Money);
        Assert.Equal(new[] { "Old Coin X 2", "Strengthen Stone X 2" }, Rows(p));
        p.Boot();
        save = DataManager.GetSaveData();
        Assert.Equal(2, save.ItemDatas.First(i => i.ID == "Item_OldCoin").Amount);
        Assert.Equal(money + 900, save.Money);
        p.NoErrors();
    }

    [Fact]
    public void SellingAWholeStackDropsItAndSellingNoneChangesNothing()
    {
        using var p = new Play();
        var save = Bag(p);
        int money = save.Money;
        p.Do("click Kinds/Item");
        p.Do("click " + Row + "#2");
        p.Do("click Popup/Back/Grid/Sell");
        // Confirming with the amount still 0 pays nothing, and the stack stays listed.
        p.Do("click UISellItemWindow/Yes");
        Assert.Equal(money, save.Money);
        Assert.Equal(new[] { "Old Coin X 5", "Strengthen Stone X 2" }, Rows(p));

        p.Do("click " + Row + "#2");
        p.Do("click Popup/Back/Grid/Sell");
        Assert.Contains("UISellItemWindow/Amount  Label  \"0\"", p.Screen);
        p.Do("click UISellItemWindow/Add");
        p.Do("click UISellItemWindow/Add");
        p.Do("click UISellItemWindow/Yes");
        // Both stones sell for 200, 100 each.
        Assert.Equal(money + 200, save.Money);
        Assert.Equal(new[] { "Old Coin X 5" }, Rows(p));
        // Once the stack reaches 0, the entry leaves ItemDatas entirely; it is not kept at zero.
        Assert.DoesNotContain(save.ItemDatas, i => i.ID == "Item_StrengthenStone");
        p.NoErrors();
    }

    [Fact]
    public void SalesAfterLoadingASaveThatNamesPiecesNoLongerInTheTablesRemoveTheSoldEntries()
    {
        using var p = new Play();
        Bag(p);
        DataManager.Save();
        // The stored text is edited so that one weapon and one item name IDs that the data tables
        // do not have.
        PlayerPrefs.SetString("SaveData", PlayerPrefs.GetString("SaveData").Replace("Weapon_ShortSword", "Weapon_Gone").Replace("Item_OldCoin", "Item_Gone"));
        p.Boot();
        p.Do("click Start");
        p.Do("click UIMenuWindow/Tabs/Item");
        // The unknown weapon is not listed, so Iron Axe moves up to the third row.
        Assert.Equal(new[] { "Oak Staff", "Hunting Bow", "Iron Axe" }, Rows(p));
        p.Do("click " + Row + "#3");
        p.Do("click Popup/Back/Grid/Sell");
        p.Do("click Yes");
        p.Do("click Kinds/Item");
        // With the unknown coin hidden, the first item row is the Strengthen Stone; one Add sells
        // one of its two.
        p.Do("click " + Row);
        p.Do("click Popup/Back/Grid/Sell");
        p.Do("click UISellItemWindow/Add");
        p.Do("click UISellItemWindow/Yes");

        p.Boot();
        var save = DataManager.GetSaveData();
        // After the reload, the save holds neither the sold axe nor the unknown weapon.
        Assert.Equal(new[] { "Weapon_OakStaff", "Weapon_HuntingBow", "Armor_Cloth", "Armor_Leather", "Acc_CopperRing" }, save.EquipmentDatas.Select(e => e.ID));
        // The unknown item is gone as well, and only one stone is left.
        Assert.Equal(new[] { "Item_StrengthenStone:1" }, save.ItemDatas.Select(i => i.ID + ":" + i.Amount));
        p.NoErrors();
    }

    [Fact]
    public void ABatchSalePaysTheSumAndEmptiesThoseEntries()
    {
        using var p = new Play();
        var save = Bag(p);
        int money = save.Money;
        // The batch sell button is shown only in batch mode.
        Assert.DoesNotContain("Batch/Sell", p.Screen);
        p.Do("toggle Batch");
        // In batch mode each row shows a Select toggle, which starts off.
        Assert.Contains(Row + "#4/Select  Toggle  off", p.Screen);
        // While batch mode is on, a row click toggles its selection and does not open the popup,
        // as the check further down confirms.
        p.Do("click " + Row);
        p.Do("click " + Row + "#2");
        p.Do("click " + Row + "#4");
        // Rows 1, 2 and 4 (Short Sword, Oak Staff, Iron Axe) total 500.
        Assert.Contains("Batch/Total  Label  \"500\"", p.Screen);
        p.Do("click " + Row + "#2");
        // Deselecting row 2 leaves 380, so the Oak Staff counts 120. With the axe at 260, the
        // Short Sword also counts 120.
        Assert.Contains("Batch/Total  Label  \"380\"", p.Screen);
        Assert.DoesNotContain("UIBagListWindow/Popup/", p.Screen);
        p.Do("click Batch/Sell");

        Assert.Equal(money + 380, save.Money);
        Assert.Equal(new[] { "Oak Staff", "Hunting Bow" }, Rows(p));
        // Selling ends batch mode and removes the row toggles.
        Assert.Contains("Batch  Toggle  off", p.Screen);
        Assert.DoesNotContain("/Select  Toggle", p.Screen);
        p.Boot();
        Assert.Equal(new[] { "Weapon_OakStaff", "Weapon_HuntingBow", "Armor_Cloth", "Armor_Leather", "Acc_CopperRing" },
            DataManager.GetSaveData().EquipmentDatas.Select(e => e.ID));
        p.NoErrors();
    }

    [Fact]
    public void StrengthenAndFusionAreLockedBelowTheirLevelsWithTheLevelThatUnlocks()
    {
        using var p = new Play();
        Bag(p);
        p.Do("click " + Row);
        p.Do("click Popup/Back/Grid/Strengthen");
        // The message names the level that unlocks the action, taken from the SaveData constant.
        Assert.Contains(LocalizationUtils.Format("UnlockNeed", SaveData.m_UnlockStrengthenAndMercenary2), p.Screen);
        Assert.DoesNotContain("UIStrengthenWindow", p.Screen);
        // The locked notice must be dismissed before the next button can be clicked.
        p.Do("click OK");
        p.Do("click Popup/Back/Grid/Fusion");
        Assert.Contains(LocalizationUtils.Format("UnlockNeed", SaveData.m_UnlockFusion), p.Screen);
        Assert.DoesNotContain("UIFusionWindow", p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void AStrengthenFromTheBagShowsInTheListWhenItsWindowCloses()
    {
        using var p = new Play();
        // Level is set to exactly the unlock level, the lowest level that allows a strengthen.
        var save = Bag(p, SaveData.m_UnlockStrengthenAndMercenary2);
        // A chance of 100 makes the roll succeed, so the name change below is certain.
        save.ItemDatas.First(i => i.ID == "Item_StrengthenStone").StrengthenChance = 100;
        p.Do("click " + Row);
        p.Do("click Popup/Back/Grid/Strengthen");
        p.Do("click UIStrengthenWindow/Material");
        // The material picker is a separate window that uses the same row path, so the path is
        // prefixed with its window name.
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click UIStrengthenWindow/Apply");
        // Three seconds of play let the strengthen finish before the window is closed.
        p.Run(3);
        p.Do("click UIStrengthenWindow/Cancel");
        Assert.DoesNotContain("UIStrengthenWindow", p.Screen);
        // The bag list is rebuilt when the window closes, so the upgraded sword's name now carries
        // "+1".
        Assert.Equal("Short Sword+1", Rows(p)[0]);
        p.NoErrors();
    }
}
