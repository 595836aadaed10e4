// The start: plays the host's part. It adds the plug-in as the mod loader does (Unity then calls
// its Awake), prints every dungeon flow that the plug-in registered with LethalLevelLoader, then
// plays one round in the bunker as the game does.
using System;
using System.Collections.Generic;
using System.Linq;
using DunGen;
using LethalLevelLoader;
using UnityEngine;

// AddComponent runs the plug-in's Awake at once, so the flows are registered before the loop below
// reads the list.
new GameObject("MoreInteriors").AddComponent<MoreInteriorsDunGen.MoreInteriorsDunGen>();

foreach (ExtendedDungeonFlow flow in AssetBundleLoader.RegisteredDungeonFlows)
{
    Console.WriteLine($"Registered dungeon flow {flow.dungeonFlow?.name}, default rarity {flow.dungeonDefaultRarity}");
    Print("Moon", flow.manualPlanetNameReferenceList);
    Print("Content source", flow.manualContentSourceNameReferenceList);
    Print("Level tag", flow.dynamicLevelTagsList);
    foreach (Vector2WithRarity price in flow.dynamicRoutePricesList)
    {
        Console.WriteLine($"  Route price {price.Range.x} to {price.Range.y}: rarity {price.Rarity}");
    }
    Console.WriteLine($"  Size {flow.dungeonSizeMin} to {flow.dungeonSizeMax}, lerp {flow.dungeonSizeLerpPercentage}");
}

// Nothing is registered when the bundle fails to load; the round is skipped then, since index 0
// below would throw.
if (AssetBundleLoader.RegisteredDungeonFlows.Count == 0)
{
    return;
}
RoundManager roundManager = new GameObject("RoundManager").AddComponent<RoundManager>();
roundManager.currentLevel = ScriptableObject.CreateInstance<SelectableLevel>();
// The plug-in looks these items up by name: without Bottles it logs an error and leaves the points
// alone, and without Golden cup the small points get TabletopItems.
roundManager.currentLevel.spawnableScrap.Add(Scrap("Bottles", "GeneralItemClass", "TabletopItems"));
roundManager.currentLevel.spawnableScrap.Add(Scrap("Golden cup", "SmallItems"));
roundManager.dungeonGenerator = new GameObject("Dungeon").AddComponent<RuntimeDungeon>();
// Only the bunker flow makes the patched method act; under any other flow the dummy groups stay as
// they are.
roundManager.dungeonGenerator.Generator.DungeonFlow = AssetBundleLoader.RegisteredDungeonFlows[0].dungeonFlow;
string[] pointGroups = { "GeneralItemClassDUMMY", "TabletopItemsDUMMY", "SmallItemsDUMMY", "OtherItems" };
for (int i = 0; i < 13; i++)
{
    // For i from 0 to 11, i % 3 cycles through the three dummy groups, four points each (i = 4
    // gives 1, TabletopItemsDUMMY); i = 12 takes OtherItems.
    string group = pointGroups[i < 12 ? i % 3 : 3];
    new GameObject($"Spawn point {i + 1} ({group})").AddComponent<RandomScrapSpawn>().spawnableItems = Group(group);
}
// The stub's body is empty; the groups change only through the plug-in's Harmony prefix, which
// runs before it.
roundManager.SpawnScrapInLevel();
foreach (RandomScrapSpawn point in GameObject.FindObjectsOfType<RandomScrapSpawn>())
{
    // With both items present, the twelve dummy points should print GeneralItemClass,
    // TabletopItems and SmallItems, while OtherItems stays unchanged.
    Console.WriteLine($"  {point.name}: {point.spawnableItems.name}");
}

static ItemGroup Group(string name)
{
    ItemGroup group = ScriptableObject.CreateInstance<ItemGroup>();
    group.name = name;
    return group;
}

static SpawnableItemWithRarity Scrap(string itemName, params string[] groups)
{
    Item item = ScriptableObject.CreateInstance<Item>();
    item.itemName = itemName;
    // Each call builds new ItemGroup objects, so the items and the points share group names but
    // never the same objects.
    item.spawnPositionTypes = groups.Select(Group).ToList();
    return new SpawnableItemWithRarity { spawnableItem = item };
}

static void Print(string kind, List<StringWithRarity> entries)
{
    foreach (StringWithRarity entry in entries)
    {
        Console.WriteLine($"  {kind} \"{entry.Name}\": rarity {entry.Rarity}");
    }
}
