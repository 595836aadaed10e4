/*
 * Each test starts the plug-in afresh, plays one round with a level holding two scrap items and a
 * set of spawn points, then checks the item groups the points end up with and what the plug-in
 * logged during the scrap spawn. Round builds the whole scene and returns both. The cases cover a
 * bunker round with both items, rounds that must leave the dummy groups alone, and a bunker round
 * without the small item.
 */
using System.Linq;
using DunGen;
using DunGen.Graph;
using LethalLevelLoader;
using UnityEngine;
using Xunit;

public class ScrapTests
{
    /// <summary>
    /// The three dummy group names, in the order the results list their game groups: General,
    /// Tabletop, Small.
    /// </summary>
    private static readonly string[] Dummies = { "GeneralItemClassDUMMY", "TabletopItemsDUMMY", "SmallItemsDUMMY" };

    private static ItemGroup Group(string name)
    {
        ItemGroup group = ScriptableObject.CreateInstance<ItemGroup>();
        group.name = name;
        return group;
    }

    private static void AddScrap(SelectableLevel level, string itemName, params string[] groups)
    {
        Item item = ScriptableObject.CreateInstance<Item>();
        item.itemName = itemName;
        item.spawnPositionTypes = groups.Select(Group).ToList();
        level.spawnableScrap.Add(new SpawnableItemWithRarity { spawnableItem = item });
    }

    // Starts the plug-in and plays a round; returns the log and the points' groups afterwards.
    private static (string Log, string Groups) Round(bool bunker, bool bottles, bool goldenCup, params string[] pointGroups)
    {
        // Dummies left by earlier rounds stay findable: they must not count in this one.
        foreach (RandomScrapSpawn earlier in GameObject.FindObjectsOfType<RandomScrapSpawn>())
        {
            // "EarlierRound" matches no dummy name, so the old points, which the stub's
            // live-object list keeps findable, add nothing to this round's totals.
            earlier.spawnableItems = Group("EarlierRound");
        }
        Host.Start();
        RoundManager roundManager = new GameObject("RoundManager").AddComponent<RoundManager>();
        roundManager.currentLevel = ScriptableObject.CreateInstance<SelectableLevel>();
        // Apparatus and Ring keep the same groups under names the plug-in does not look for, so
        // only the item name decides the outcome.
        AddScrap(roundManager.currentLevel, bottles ? "Bottles" : "Apparatus", "GeneralItemClass", "TabletopItems");
        AddScrap(roundManager.currentLevel, goldenCup ? "Golden cup" : "Ring", "SmallItems");
        roundManager.dungeonGenerator = new GameObject("Dungeon").AddComponent<RuntimeDungeon>();
        // Flow [0] exists only because Host.Start registered the bunker; any other round gets a
        // fresh flow named Level1Flow.
        roundManager.dungeonGenerator.Generator.DungeonFlow = bunker ? AssetBundleLoader.RegisteredDungeonFlows[0].dungeonFlow : new DungeonFlow { name = "Level1Flow" };
        // Built with new rather than AddComponent, yet still findable, since the stub's Object
        // constructor records every instance.
        RandomScrapSpawn[] points = pointGroups.Select(group => new RandomScrapSpawn { spawnableItems = Group(group) }).ToArray();
        // Only the SpawnScrapInLevel call is captured, so the log holds what the prefix wrote and
        // none of the start-up lines.
        string log = Host.Capture(roundManager.SpawnScrapInLevel);
        return (log, string.Join(",", points.Select(point => point.spawnableItems.name)));
    }

    [Fact]
    public void BunkerRoundGivesDummyPointsTheGameGroups()
    {
        // Four copies of the three dummies give 12 points plus OtherItems, 13 in all, so each
        // total should be 4.
        var (log, groups) = Round(true, true, true, Enumerable.Repeat(Dummies, 4).SelectMany(group => group).Append("OtherItems").ToArray());

        Assert.Equal(string.Join(",", Enumerable.Repeat("GeneralItemClass,TabletopItems,SmallItems", 4)) + ",OtherItems", groups);
        Assert.Contains("Totals for scrap replacement: General: 4, Tabletop: 4, Small: 4", log);
        Assert.DoesNotContain("Unusually low", log);
    }

    // Another interior is left alone; a bunker on a level without the bottle bin logs an error.
    [Theory]
    [InlineData(false, true, "")]
    [InlineData(true, false, "[Error  :MoreInteriorsDunGen] Failed to find bottle bin item")]
    public void RoundLeavesTheDummies(bool bunker, bool bottles, string error)
    {
        var (log, groups) = Round(bunker, bottles, true, Dummies);

        Assert.Equal(string.Join(",", Dummies), groups);
        Assert.Contains(error, log);
        Assert.DoesNotContain("Totals", log);
    }

    [Fact]
    public void WithoutGoldenCupSmallPointsTakeTheTabletopGroupAndFewPointsWarn()
    {
        // One point per dummy gives totals of 1 each, low enough for the warning; the 4 each above
        // stays silent.
        var (log, groups) = Round(true, true, false, Dummies);

        Assert.Equal("GeneralItemClass,TabletopItems,TabletopItems", groups);
        Assert.Contains("Totals for scrap replacement: General: 1, Tabletop: 1, Small: 1", log);
        Assert.Contains("[Warning:MoreInteriorsDunGen] Unusually low scrap spawn count; scrap may be sparse.", log);
    }
}
