// Tests of the utls library and of the data tables' editing calls that the editor makes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using utls;
using Xunit;

public class UtlsTests
{
    /// <summary>A fresh copy of a shipped table, so the edits never reach the loaded asset.</summary>
    static T Table<T>(string path) where T : ScriptableObject
    {
        // A new instance is overwritten from the JSON file under Resources beside the test
        // binaries, so the loaded asset is untouched.
        var table = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")), table);
        return table;
    }

    [Fact]
    public void MStringBuildsAndComparesTextWithNumbers()
    {
        var text = new MString();
        text.Append("Gold ");
        text.Append_Int(99999999);
        Assert.Equal("Gold 99999999", text.ToString());
        // SubChar takes a start and an end index, end excluded: on "Gold 99999999", indices 5 to 9
        // give "9999", and 4 to 6 give " 9".
        Assert.Equal("9999", new string(text.SubChar(5, 9)));
        var output = new char[2];
        text.SubChar(4, 6, output);
        Assert.Equal(" 9", new string(output));
        // SubInt takes a start and a count: from index 5, eight digits give 99999999.
        Assert.Equal(99999999, text.SubInt(5, 8));
        // Compare reads up to the '\0' that ToStringNonAlloc appends under Unity.
        text.Append((char)0);
        Assert.True(text.Compare("Gold 99999999\0"));
        // One digit fewer must not compare equal.
        Assert.False(text.Compare("Gold 9999999\0"));
        // ClearAppend_Int replaces the whole text, sign included.
        text.ClearAppend_Int(-305);
        Assert.Equal("-305", text.ToString());
    }

    [Fact]
    public void CurvesAndListsParseTheSameUnderEveryCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so the parse must read 0.5 and 1.25 without
        // the current culture. The finally restores the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var expected = new[] { new KeyValuePair<float, float>(0.5f, 1.25f) };
            Assert.Equal(expected, MString.ParseCurve("(0.5,1.25)"));
            var filled = new List<KeyValuePair<float, float>>();
            // This overload fills a list the caller supplies.
            MString.ParseCurve("(0.5,1.25)", filled);
            Assert.Equal(expected, filled);
        }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal(new[] { "a" }, MString.ParseJsonToList("[a]"));
        // "[]" gives an empty list, not one empty string.
        Assert.Empty(MString.ParseJsonToList("[]"));
    }

    [Fact]
    public void BinaryTreeFindsWhatWasAddedUnderNamesSharingAFirstLetter()
    {
        var tree = new MBinaryTreeString<int>();
        // Several names share a first letter (A and S), the case the tree has to tell apart.
        string[] names = { "Bow", "Axe", "Sword", "Armor", "Cape", "Arrow", "Spear" };
        for (int i = 0; i < names.Length; i++)
            tree.Add(names[i], i);
        for (int i = 0; i < names.Length; i++)
        {
            Assert.True(tree.Contains(names[i]), names[i]);
            Assert.Equal(i, tree[names[i]]);
        }
        Assert.False(tree.Contains("Shield"));
        // Setting through the indexer replaces the stored value.
        tree["Spear"] = 10;
        Assert.Equal(10, tree["Spear"]);
        Assert.True(tree.Remove("Axe"));
        Assert.False(tree.Contains("Axe"));
        // After Axe is removed, the other A names still map to their own values: Arrow 5, Armor 3.
        Assert.Equal(5, tree["Arrow"]);
        Assert.Equal(3, tree["Armor"]);
    }

    [Fact]
    public void PairListRemoveTellsWhetherItRemoved()
    {
        var pairs = new PairList<string, int>();
        pairs.Add("Slime", 40);
        pairs.Add("Bat", 25);
        Assert.True(pairs.Remove("Slime"));
        // Once Slime's pair is gone, removing it by key or by its value 40 finds nothing. Bat is
        // then removed by its value 25.
        Assert.False(pairs.Remove("Slime"));
        Assert.False(pairs.Remove(40));
        Assert.True(pairs.Remove(25));
        Assert.Equal(0, pairs.size);
    }

    /// <summary>
    /// The drop fields, skill ID and level, and switch-image count are joined into one string, so a
    /// unit's rows compare as a single value.
    /// </summary>
    static string Rows(UnitDataObject table, UnitBase unit)
    {
        var drop = table.GetDropData(unit);
        var skill = table.GetSkillData(unit).Value;
        return string.Join("/", drop.DataID, drop.Chance, drop.Exp, drop.StrengthenMax, skill.m_ID, skill.m_Level,
            table.GetSwitchImage(unit).GetContent.Count);
    }

    [Fact]
    public void CopyingOrRemovingAnEnemyKeepsTheOtherRowsInStep()
    {
        var table = Table<UnitDataObject>(UnitDataObject.EnemyPath);
        var enemies = table.UnitData.ToList();
        var rows = enemies.Select(e => Rows(table, e)).ToList();
        var source = enemies[5];

        // The copy is inserted right after its source, at index 6, with a new ID but the same name
        // and rows. Every original keeps its own rows, so the side tables shifted together.
        table.CopyUnit(UnitType.Enemy, source);

        var copy = table.UnitData[6];
        Assert.Equal(enemies.Count + 1, table.UnitData.Count);
        Assert.DoesNotContain(copy, enemies);
        Assert.NotEqual(source.ID, copy.ID);
        Assert.Equal(source.OriName, copy.OriName);
        Assert.Equal(rows[5], Rows(table, copy));
        for (int i = 0; i < enemies.Count; i++)
            Assert.Equal(rows[i], Rows(table, enemies[i]));

        // A stage's copy of an enemy is found by its ID: removing it takes the loaded enemy and
        // its rows (on a table that holds the loaded enemies, so the loaded asset stays whole).
        var loaded = UnitDataObject.Instance(UnitType.Enemy).UnitData;
        table = Table<UnitDataObject>(UnitDataObject.EnemyPath);
        table.UnitData.Clear();
        table.UnitData.AddRange(loaded);
        // The first enemy of the first stage's second group has the ID of loaded[1], and
        // RemoveData matches it by that ID.
        var bat = DataManager.GetStageData().m_StageData[0].GetEnemyGroup[1].GetEnemys[0];
        Assert.Equal(loaded[1].ID, bat.ID);
        table.RemoveData(bat);
        Assert.Equal(loaded.Count - 1, table.UnitData.Count);
        Assert.DoesNotContain(loaded[1], table.UnitData);
        for (int i = 0; i < loaded.Count; i++)
            if (i != 1) Assert.Equal(rows[i], Rows(table, loaded[i]));
    }

    [Fact]
    public void SortingWeaponsAndAddingASkillRowKeepEachPieceWithItsOwnSkills()
    {
        // The shared loaded table is edited, so the finally restores both lists for other tests.
        using var p = new Play(boot: false);
        var table = DataManager.GetEquipmentData();
        var items = table.GetEquipmentData(EquipmentType.Weapon);
        var skills = table.GetEquipmentSkill(EquipmentType.Weapon);
        var oldItems = items.ToList();
        var oldSkills = skills.ToList();
        try
        {
            // Each weapon ID is mapped to its skill-row object before sorting. After the sort, the
            // same object must come back for that weapon.
            var rows = oldItems.ToDictionary(e => e.ID, e => table.GetEqptSkill(EquipmentType.Weapon, e));
            table.Sort(EquipmentType.Weapon);
            // This confirms the sort really reordered the list; otherwise the check below would
            // prove nothing.
            Assert.NotEqual(oldItems, items);
            foreach (var e in items)
                Assert.Same(rows[e.ID], table.GetEqptSkill(EquipmentType.Weapon, e));
        }
        finally
        {
            items.Clear();
            items.AddRange(oldItems);
            skills.Clear();
            skills.AddRange(oldSkills);
        }

        // A skill added before the row's list was first read joins the saved ones.
        var row = JsonUtility.FromJson<EquipmentDataObject.EquipmentSkill>(
            "{\"m_SkillSave\":[{\"m_ID\":\"Skill_Might\",\"m_LevelRangeMin\":1,\"m_LevelRangeMax\":3,\"m_Chance\":40}]}");
        // The skill is added before the list is first read.
        row.AddSkillData(new SkillData((SkillData)DataManager.FindIDObject("Skill_Taunt"), 1, 2, 30));
        Assert.Equal(new[] { "Skill_Might", "Skill_Taunt" }, row.GetSkillData.Select(s => s.ID));
        row.SaveSkillData();
        // Saving and then clearing rebuilds the list from saved data, which still holds both
        // skills.
        row.Clear();
        Assert.Equal(new[] { "Skill_Might", "Skill_Taunt" }, row.GetSkillData.Select(s => s.ID));
    }

    [Fact]
    public void AddingALanguageKeyGivesEveryLanguageAValue()
    {
        var table = Table<LanguageDataObject>(LanguageDataObject.Path);
        // AddKey appends a row with one value per language.
        table.AddKey();
        var row = table.LanguageData.Last();
        Assert.Equal(table.LanguageType.Count, row.Value.Count);
        row.Key = "Test_Key";
        for (int i = 0; i < row.Value.Count; i++)
            row.Value[i] = "Text " + table.LanguageType[i];
        // LoadLanguage rebuilds the lookup so the new key is found in every language.
        table.LoadLanguage();
        foreach (var language in table.LanguageType)
            Assert.Equal("Text " + language, table.GetLanguageValue(language, "Test_Key"));
    }
}
