// Stand-in for the game's own classes that the plug-in reads, with DunGen, the dungeon generator
// the game ships with. Plain data; the game's scrap spawning itself is not rebuilt.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DunGen;
using UnityEngine;

public class RoundManager : MonoBehaviour
{
    public SelectableLevel currentLevel;
    public RuntimeDungeon dungeonGenerator;

    // Not inlined, so that a Harmony prefix on it always runs.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SpawnScrapInLevel()
    {
    }
}

public class SelectableLevel : ScriptableObject
{
    public List<SpawnableItemWithRarity> spawnableScrap = new();
}

public class SpawnableItemWithRarity
{
    public Item spawnableItem;
}

public class Item : ScriptableObject
{
    public string itemName;
    public List<ItemGroup> spawnPositionTypes = new();
}

public class ItemGroup : ScriptableObject
{
}

public class RandomScrapSpawn : MonoBehaviour
{
    public ItemGroup spawnableItems;
}

namespace DunGen
{
    public class RuntimeDungeon : MonoBehaviour
    {
        public DungeonGenerator Generator = new();
    }

    public class DungeonGenerator
    {
        public Graph.DungeonFlow DungeonFlow;
    }
}

namespace DunGen.Graph
{
    public class DungeonFlow : ScriptableObject
    {
    }
}
