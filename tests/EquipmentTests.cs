// Jobs of the equipment screen, its bag picker, strengthen and fusion, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
    const string Row = "List/Grid/UIEquipmentContent";

    /// <summary>A first launch with one hired mercenary, a save at the given level, and its equipment screen shown.</summary>
    static Mercenary Equipment(Play p, int level = 5, int points = 0)
    {
        var save = DataManager.GetSaveData();
        typeof(SaveData).GetField("m_PlayerLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(save, level);
        // A newly hired mercenary with its default gear; points sets its unspent level points.
        var m = save.AddMercenary(save.NewMercenary());
        m.SetMercenaryValueData(Mercenary.MercenaryValueType.Point, points);
        // Saving before the window opens means a later Boot reloads this mercenary.
        DataManager.Save();
        // The window takes the mercenary from a callback, so it must be set before ShowWindow.
        UIManager.Window<UIEquipmentWindow>().SetMercenaryAction(() => m);
        Singleton<UIManager>.Instance.ShowWindow<UIEquipmentWindow>();
        // One second of play lets the window finish opening before the first command.
        p.Run(1);
        return m;
    }

    static EquipmentData Piece(int weapon)
    {
        // The index is a position in the weapon table; index 2 shows as Hunting Bow. Wrapping the
        // entry in a new EquipmentData gives each test its own piece.
        return new EquipmentData(DataManager.GetEquipmentData().GetEquipmentData(EquipmentType.Weapon)[weapon]);
    }

    static ItemData Item(string id, int chance = -1)
    {
        var save = DataManager.GetSaveData();
        // Two units go into one stack, so after one use the tests expect an Amount of 1.
        save.AddItem(new ItemData((ItemData)DataManager.FindIDObject(id)));
        save.AddItem(new ItemData((ItemData)DataManager.FindIDObject(id)));
        var item = save.ItemDatas.First(i => i.ID == id);
        // The default of -1 keeps the table's strengthen chance. 100 forces a success and 0 forces
        // a failure.
        if (chance >= 0) item.StrengthenChance = chance;
        return item;
    }

    static int Attack(Play p)
    {
        // The attack label reads like "name:value"; the digits after the first colon are parsed.
        return int.Parse(System.Text.RegularExpressions.Regex.Match(p.Screen, "Stats/Attack  Label  \"[^:]*:(\\d+)").Groups[1].Value);
    }

    static int Upgrade(EquipmentData weapon)
    {
        var upgrade = weapon.GetValue(ValueType.Upgrade);
        // The sum of the upgrade Str, Int and Dex is the amount a strengthen adds to the attack
        // line.
        return upgrade.Str + upgrade.Int + upgrade.Dex;
    }

    [Fact]
    public void EquippingFromTheBagSwapsThePiecesBetweenSlotAndBag()
    {
        using var p = new Play();
        var m = Equipment(p);
        var old = m.GetEquipment(EquipmentType.Weapon);
        var save = DataManager.GetSaveData();
        var bow = Piece(2);
        save.AddItem(bow);
        p.Do("click Weapon/Replace");
        Assert.Contains("Hunting Bow", p.Screen);
        // The icon shown is not taken for a texture of the same name in another folder.
        Assert.Null(DataManager.GetTexture(TextureType.Weapon, bow.IconName));
        // Picking the bag's first row equips the bow and closes the picker.
        p.Do("click UIBagWindow/" + Row);

        Assert.Same(bow, m.GetEquipment(EquipmentType.Weapon));
        Assert.Contains(old, save.EquipmentDatas);
        // The swap moves the old weapon into the bag and takes the bow out of it.
        Assert.DoesNotContain(bow, save.EquipmentDatas);
        Assert.DoesNotContain("UIBagWindow", p.Screen);
        Assert.Contains("Weapon/Name  Label  \"Hunting Bow\"", p.Screen);

        p.Boot();
        save = DataManager.GetSaveData();
        Assert.Equal(bow.ID, save.Mercenarys[0].GetEquipment(EquipmentType.Weapon).ID);
        Assert.Equal(new[] { old.ID }, save.EquipmentDatas.Select(e => e.ID));
        p.NoErrors();
    }

    [Fact]
    public void APieceWhoseNeedsAreNotMetStaysInTheBag()
    {
        using var p = new Play();
        var m = Equipment(p);
        var old = m.GetEquipment(EquipmentType.Weapon);
        // The weapon at index 3 has needs that this new level-5 mercenary does not meet.
        var axe = Piece(3);
        DataManager.GetSaveData().AddItem(axe);
        p.Do("click Weapon/Replace");
        p.Do("click UIBagWindow/" + Row);

        // The refused piece stays in the bag, the slot keeps its old weapon, and the screen shows
        // the refusal text.
        Assert.Same(old, m.GetEquipment(EquipmentType.Weapon));
        Assert.Contains(axe, DataManager.GetSaveData().EquipmentDatas);
        Assert.Contains(Localization.Get("Unequipped"), p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void SpentLevelPointsAreSaved()
    {
        using var p = new Play();
        // Two points, so three Add clicks can raise Str by only 2.
        var m = Equipment(p, points: 2);
        int str = m.Str;
        p.Do("click UsePoint");
        p.Do("click Str/Add");
        // UsePoint.Zero stays at zero, so Add changes a working copy and not the shared zero
        // value.
        Assert.Equal(0, UsePoint.Zero.Point + UsePoint.Zero.Str);
        p.Do("click Str/Add");
        p.Do("click Str/Add");
        // Only OK applies the points to the mercenary and spends them.
        p.Do("click PointMenu/OK");

        Assert.Equal(str + 2, m.Str);
        Assert.Equal(0, m.Point);
        p.Boot();
        Assert.Equal(str + 2, DataManager.GetSaveData().Mercenarys[0].Str);
        p.NoErrors();
    }

    [Fact]
    public void StrengthenIsLockedBelowLevelTwo()
    {
        using var p = new Play();
        Equipment(p, 1);
        p.Do("click Weapon/Strengthen");
        Assert.DoesNotContain("UIStrengthenWindow", p.Screen);
        // The lock message gives 2, the level that unlocks strengthen.
        Assert.Contains(LocalizationUtils.Format("UnlockNeed", 2), p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void AStrengthenWhoseRollSucceedsTakesThePreviewAndUsesTheItem()
    {
        using var p = new Play();
        var m = Equipment(p, 2);
        var stone = Item("Item_StrengthenStone", 100);
        var weapon = m.GetEquipment(EquipmentType.Weapon);
        int value = weapon.Value;
        // The current upgrade is taken out first, so the check below can add the raised upgrade
        // back once.
        int attack = Attack(p) - Upgrade(weapon);
        p.Do("click Weapon/Strengthen");
        p.Do("click Material");
        p.Do("click UIItemBagWindow/" + Row);
        // After a material is picked, the preview shows the next upgrade count against the cap of
        // 5.
        Assert.Contains("Result/Plus  Label  \"" + Localization.Get("Strengthen", true) + ":1/5\"", p.Screen);
        p.Do("click Apply");
        // Two seconds of play let the roll and its result finish.
        p.Run(2);

        Assert.Equal(1, weapon.Strengthen);
        // Strengthen and StrengthenNumber each go from 0 to 1 on a success, and the stone stack
        // drops from 2 to 1.
        Assert.Equal(1, weapon.StrengthenNumber);
        Assert.True(weapon.Value > value);
        Assert.Equal(1, stone.Amount);
        p.Do("click UIStrengthenWindow/Cancel");
        Assert.Contains("Weapon/Plus  Label  \"" + Localization.Get("Strengthen", true) + ":1/5\"", p.Screen);
        // The attack line counts the raised upgrade once: the saved stats hold none of it.
        Assert.Equal(attack + Upgrade(weapon), Attack(p));

        p.Boot();
        var save = DataManager.GetSaveData();
        Assert.Equal(1, save.Mercenarys[0].GetEquipment(EquipmentType.Weapon).StrengthenNumber);
        // After the reload the stone stack is still there, now with 1 left.
        Assert.Equal(1, save.ItemDatas.Single().Amount);
        p.NoErrors();
    }

    [Fact]
    public void AStrengthenWhoseRollFailsCountsTheTryAndKeepsTheValues()
    {
        using var p = new Play();
        var m = Equipment(p, 2);
        var stone = Item("Item_StrengthenStone", 0);
        var weapon = m.GetEquipment(EquipmentType.Weapon);
        // At nine upgrades the preview of a tenth shows the C skill at level 2; the piece keeps 1.
        weapon.SetStrengthen(new EquipmentData(weapon), 9);
        int value = weapon.Value;
        p.Do("click Weapon/Strengthen");
        p.Do("click Material");
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click Apply");
        p.Run(2);

        // The failed try still raises Strengthen, here to 2, while StrengthenNumber stays at 9 and
        // the value and skill are unchanged.
        Assert.Equal(2, weapon.Strengthen);
        Assert.Equal(9, weapon.StrengthenNumber);
        Assert.Equal(value, weapon.Value);
        Assert.Equal(1, weapon.GetSkillData(SkillClass.C).Level);
        Assert.Equal(1, stone.Amount);
        p.NoErrors();
    }

    [Fact]
    public void ZeroSandglassAlwaysResetsAndTheLastItemLeavesTheBag()
    {
        using var p = new Play();
        var m = Equipment(p, 2);
        var weapon = m.GetEquipment(EquipmentType.Weapon);
        // The weapon starts at one upgrade, so the reset has something to undo.
        weapon.SetStrengthen(new EquipmentData(weapon), 1);
        var glass = Item("Item_ZeroSandglass", 0);
        // A single sandglass, so using it empties the stack.
        glass.Amount = 1;
        p.Do("click Weapon/Strengthen");
        p.Do("click Material");
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click Apply");
        p.Run(2);

        // Despite a chance of 0, the sandglass brings both counters back to 0.
        Assert.Equal(0, weapon.Strengthen);
        Assert.Equal(0, weapon.StrengthenNumber);
        Assert.Empty(DataManager.GetSaveData().ItemDatas);
        p.NoErrors();
    }

    [Fact]
    public void AFusionUsesBothInputsAndGivesThePreviewsResult()
    {
        using var p = new Play();
        var m = Equipment(p);
        var save = DataManager.GetSaveData();
        var second = Piece(0);
        // The second piece carries Skill_Might as its class A skill, which the fusion passes on to
        // the base weapon.
        second.AddSkillData(new SkillData((SkillData)DataManager.FindIDObject("Skill_Might"), 1), false);
        save.AddItem(second);
        var core = Item("Item_FusionCore");
        var weapon = m.GetEquipment(EquipmentType.Weapon);
        p.Do("click Weapon/Fusion");
        // The second piece and the material each come from the first row of the item bag picker.
        p.Do("click Second");
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click Material");
        p.Do("click UIItemBagWindow/" + Row);
        // The preview's first skill line is kept, so that after fusing it can be compared with the
        // line the base weapon shows.
        string preview = p.Screen.Split('\n').Single(l => l.Contains("UIFusionWindow/Result/Skill1"));
        Assert.Contains("Might", preview);
        p.Do("click Fuse");
        p.Run(2);

        Assert.Equal("Skill_Might", weapon.GetSkillData(SkillClass.A).ID);
        // A fusion also raises Strengthen by 1.
        Assert.Equal(1, weapon.Strengthen);
        Assert.DoesNotContain(second, save.EquipmentDatas);
        Assert.Equal(1, core.Amount);
        // The base line after fusing matches the preview exactly, so the preview told the truth
        // about the result.
        Assert.Contains(preview.Replace("UIFusionWindow/Result", "UIFusionWindow/Base"), p.Screen);

        // The same skill at the same level goes one level up, and counts as a fusion too.
        save.AddItem(new EquipmentData(second));
        p.Do("click Second");
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click Fuse");
        p.Run(2);
        Assert.Equal(2, weapon.GetSkillData(SkillClass.A).Level);
        Assert.Equal(2, weapon.Strengthen);

        p.Boot();
        save = DataManager.GetSaveData();
        Assert.Equal(2, save.Mercenarys[0].GetEquipment(EquipmentType.Weapon).GetSkillData(SkillClass.A).Level);
        // Both second pieces were consumed, so the bag holds no equipment.
        Assert.Empty(save.EquipmentDatas);
        p.NoErrors();
    }

    [Fact]
    public void AFusionBeyondTheMercenaryAsksFirstThenUnequipsAndCloses()
    {
        using var p = new Play();
        var m = Equipment(p);
        var save = DataManager.GetSaveData();
        var axe = Piece(3);
        // SwitchEquipment puts the axe on directly, without the needs check that the bag picker
        // makes.
        m.SwitchEquipment(EquipmentType.Weapon, axe);
        save.AddItem(Piece(0));
        Item("Item_FusionCore");
        // Showing the window again refreshes it with the axe.
        UIManager.Window<UIEquipmentWindow>().Show();
        p.Do("click Weapon/Fusion");
        p.Do("click Second");
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click Material");
        p.Do("click UIItemBagWindow/" + Row);
        p.Do("click Fuse");
        // The fused result exceeds what the mercenary can use, so a Yes/No prompt comes before
        // anything changes.
        Assert.Contains(Localization.Get("LackOfValue"), p.Screen);
        p.Do("click YesNoModalViewWindow/Yes");
        p.Run(2);

        Assert.Null(m.GetEquipment(EquipmentType.Weapon));
        // After Yes, the slot is empty, the fused axe sits in the bag, and the fusion window
        // closes back to the equipment screen.
        Assert.Equal(new[] { axe }, save.EquipmentDatas);
        Assert.DoesNotContain("UIFusionWindow", p.Screen);
        Assert.Contains("UIEquipmentWindow/Weapon/Replace", p.Screen);
        p.NoErrors();
    }

    [Fact]
    public void AWeaponStrengthenedToFiveGetsAClassCSkill()
    {
        using var p = new Play();
        var weapon = Piece(0);
        var result = new EquipmentData(weapon);
        // Setting five upgrades gives the result a special skill, and the original weapon ends up
        // with the same special skill ID.
        result.SetStrengthen(weapon, 5);

        var skill = (SkillData)DataManager.FindIDObject(result.SpecialSkillID);
        Assert.Equal(SkillClass.C, skill.SkillClass);
        Assert.Equal(result.SpecialSkillID, weapon.SpecialSkillID);

        // A copy at two upgrades built from the five-upgrade piece counts two.
        Assert.Equal(weapon.Value + 6, new EquipmentData(result, 2).Value);
        p.NoErrors();
    }
}
