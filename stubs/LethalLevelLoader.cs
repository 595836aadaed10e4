// Stand-in for LethalLevelLoader: it keeps each registered dungeon flow in a list that the host
// reads; choosing the interior of a moon is not rebuilt.
using System.Collections.Generic;
using DunGen.Graph;
using UnityEngine;

namespace LethalLevelLoader
{
    public class ExtendedDungeonFlow : ScriptableObject
    {
        public DungeonFlow dungeonFlow;
        public int dungeonDefaultRarity;
        public List<StringWithRarity> manualPlanetNameReferenceList = new();
        public List<StringWithRarity> manualContentSourceNameReferenceList = new();
        public List<StringWithRarity> dynamicLevelTagsList = new();
        public List<Vector2WithRarity> dynamicRoutePricesList = new();
        public float dungeonSizeMin;
        public float dungeonSizeMax;
        public float dungeonSizeLerpPercentage;
    }

    public record StringWithRarity(string Name, int Rarity);

    public record Vector2WithRarity(Vector2 Range, int Rarity);

    public static class AssetBundleLoader
    {
        public static readonly List<ExtendedDungeonFlow> RegisteredDungeonFlows = new();

        public static void RegisterExtendedDungeonFlow(ExtendedDungeonFlow extendedDungeonFlow)
        {
            RegisteredDungeonFlows.Add(extendedDungeonFlow);
        }
    }
}
