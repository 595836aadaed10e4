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
        public List<StringWithRarity> manualPlanetNameReferenceList = new List<StringWithRarity>();
        public List<StringWithRarity> manualContentSourceNameReferenceList = new List<StringWithRarity>();
        public List<StringWithRarity> dynamicLevelTagsList = new List<StringWithRarity>();
        public List<Vector2WithRarity> dynamicRoutePricesList = new List<Vector2WithRarity>();
        public float dungeonSizeMin;
        public float dungeonSizeMax;
        public float dungeonSizeLerpPercentage;
    }

    public class StringWithRarity
    {
        public StringWithRarity(string name, int rarity)
        {
            Name = name;
            Rarity = rarity;
        }

        public string Name { get; }
        public int Rarity { get; }
    }

    public class Vector2WithRarity
    {
        public Vector2WithRarity(Vector2 range, int rarity)
        {
            Range = range;
            Rarity = rarity;
        }

        public Vector2 Range { get; }
        public int Rarity { get; }
    }

    public static class AssetBundleLoader
    {
        public static readonly List<ExtendedDungeonFlow> RegisteredDungeonFlows = new List<ExtendedDungeonFlow>();

        public static void RegisterExtendedDungeonFlow(ExtendedDungeonFlow extendedDungeonFlow)
        {
            RegisteredDungeonFlows.Add(extendedDungeonFlow);
        }
    }
}
