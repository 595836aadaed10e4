// The start: plays the host's part. It adds the plug-in as the mod loader does (Unity then calls
// its Awake) and prints every dungeon flow that the plug-in registered with LethalLevelLoader.
using System;
using System.Collections.Generic;
using LethalLevelLoader;
using UnityEngine;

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

static void Print(string kind, List<StringWithRarity> entries)
{
    foreach (StringWithRarity entry in entries)
    {
        Console.WriteLine($"  {kind} \"{entry.Name}\": rarity {entry.Rarity}");
    }
}
