/*
 * Loads a dungeon flow from an asset bundle beside the plugin's assembly and registers it with
 * LethalLevelLoader under moon and rarity settings read from the BepInEx config. Awake does all
 * setup once, in order: run reflected initializers, create the logger, load the bundle and flow,
 * bind config, fill the ExtendedDungeonFlow, register it, then apply Harmony patches. A prefix on
 * RoundManager.SpawnScrapInLevel then swaps placeholder item groups on scrap spawn points for real
 * ones borrowed from a loaded item. The static Instance field lets the nested patch class reach
 * the plugin's logger.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using DunGen;
using DunGen.Graph;
using HarmonyLib;
using UnityEngine;
using LethalLevelLoader;
using System.IO;
using System.Linq;
using System.Reflection;
using System;

namespace MoreInteriorsDunGen
{
    /// <summary>
    /// The hard dependency on LethalLib means BepInEx will not load this plugin unless that plugin
    /// is present.
    /// </summary>
    [BepInPlugin("MoreInteriors", "MoreInteriors", "1.0.0")]
    [BepInDependency("evaisa.lethallib", BepInDependency.DependencyFlags.HardDependency)]
    public class MoreInteriorsDunGen : BaseUnityPlugin
    {
        /// <summary>
        /// The first plugin instance to wake is kept; the nested patch reads its logger through
        /// this field.
        /// </summary>
        private static MoreInteriorsDunGen Instance;
        internal ManualLogSource mls;
        public static AssetBundle BunkerAssets;
        private readonly Harmony harmony = new Harmony("MoreInteriors");
        private ConfigEntry<int> configBunkerRarity;
        private ConfigEntry<string> configMoons;
        private ConfigEntry<bool> configGuaranteedBunker;
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            // Reflection scans every type in this assembly for non-public methods marked
            // RuntimeInitializeOnLoadMethod and invokes each one with no target or arguments.
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                {
                    var attributes = method.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false);
                    if (attributes.Length > 0)
                    {
                        method.Invoke(null, null);
                        mls.LogInfo("GetAt");
                    }
                }
            }
            mls = BepInEx.Logging.Logger.CreateLogSource("MoreInteriorsDunGen");

            string assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The bundle file is expected in the same folder as the plugin DLL.
            BunkerAssets = AssetBundle.LoadFromFile(Path.Combine(assemblyLocation, "moreinterior_dungen"));
            if (BunkerAssets == null)
            {
                mls.LogError("Failed to load Bunker Dungeon assets.");
                // Without the bundle nothing is bound or registered and no patches are applied, so
                // the game runs unchanged.
                return;
            }
            else
                mls.LogInfo("Bunker Assets was loaded");
            // The flow's asset name becomes its runtime name, which the scrap prefix compares
            // against "bunkerflow".
            DungeonFlow BunkerDungeon = BunkerAssets.LoadAsset<DungeonFlow>("assets/lethalbunker/bunker data/bunkerflow.asset");
            if (BunkerDungeon == null)
            {
                mls.LogError("Failed to load Bunker Dungeon Flow.");
            }
            else
                mls.LogInfo("Was loaded was called");
            // Setup our config
            configBunkerRarity = Config.Bind("General",
                "BunkerRarity",
                150,
                new ConfigDescription("How rare it is for the foundation to be chosen. Higher values increases the chance of spawning the foundation.", new AcceptableValueRange<int>(0, 300)));

            configMoons = Config.Bind("General",
                "BunkerMoonsList",
                "OffenseLevel,MarchLevel",
                new ConfigDescription("The moon(s) that the foundation can spawn on, in the form of a comma separated list of selectable level names (e.g. \"TitanLevel,RendLevel,DineLevel\")\nNOTE: These must be the internal data names of the levels (all vanilla moons are \"MoonnameLevel\", for modded moon support you will have to find their name if it doesn't follow the convention).\nThe following strings: \"all\", \"vanilla\", \"modded\", \"paid\", \"free\" are dynamic presets which add the dungeon to that specified group (string must only contain one of these, or a manual moon name list).\nDefault dungeon generation size is balanced around the dungeon scale multiplier of Titan (2.35), moons with significantly different dungeon size multipliers (see Lethal Company wiki for values) may result in dungeons that are extremely small/large."));

            configGuaranteedBunker = Config.Bind("General",
                "BunkerGuaranteed",
                false,
                new ConfigDescription("If enabled, the foundation will be effectively guaranteed to spawn. Only recommended for debugging/sightseeing purposes."));

            // Apply our config to the dungeon

            ExtendedDungeonFlow BunkerWithContent = ScriptableObject.CreateInstance<ExtendedDungeonFlow>();

            BunkerWithContent.dungeonFlow = BunkerDungeon;

            // The default weight is zero, so the weights the flow gets come from the lists filled
            // below.
            BunkerWithContent.dungeonDefaultRarity = 0;

            // Guaranteed mode replaces the configured rarity with 99999; otherwise the config
            // value, clamped to 0–300 (default 150), is used.
            int dungeonOverrideRarity = configGuaranteedBunker.Value ? 99999 : configBunkerRarity.Value;

            // Presets are matched case-insensitively, so "All" or "VANILLA" select a preset.
            string dungeonMoons = configMoons.Value.ToLower();

            // "all" combines the vanilla content source with the "Custom" level tag, giving the
            // same weight to both groups.
            if (dungeonMoons == "all")
            {
                BunkerWithContent.manualContentSourceNameReferenceList.Add(new StringWithRarity("Lethal Company", dungeonOverrideRarity));
                BunkerWithContent.dynamicLevelTagsList.Add(new StringWithRarity("Custom", dungeonOverrideRarity));
                mls.LogInfo("Registered Bunker dungeon for all moons.");
            }
            else if (dungeonMoons == "vanilla")
            {
                BunkerWithContent.manualContentSourceNameReferenceList.Add(new StringWithRarity("Lethal Company", dungeonOverrideRarity));
                mls.LogInfo("Registered Bunker dungeon for all vanilla moons.");
            }
            else if (dungeonMoons == "modded")
            {
                BunkerWithContent.dynamicLevelTagsList.Add(new StringWithRarity("Custom", dungeonOverrideRarity));
                mls.LogInfo("Registered Bunker dungeon for all modded moons.");
            }
            else if (dungeonMoons == "paid")
            {
                // Paid moons are selected by route price between 1 and 9999.
                BunkerWithContent.dynamicRoutePricesList.Add(new Vector2WithRarity(new Vector2(1.0f, 9999f), dungeonOverrideRarity));
                mls.LogInfo("Registered Bunker dungeon for all paid moons.");
            }
            else if (dungeonMoons == "free")
            {
                // Free moons are selected by a route price range of exactly zero.
                BunkerWithContent.dynamicRoutePricesList.Add(new Vector2WithRarity(new Vector2(0.0f, 0.0f), dungeonOverrideRarity));
                mls.LogInfo("Registered Bunker dungeon for all free moons.");
            }
            else
            {
                // Any other value is treated as a manual list of level names, split on commas; the
                // original casing is kept and entries are not trimmed, so a space after a comma
                // becomes part of the name.
                string[] levels = configMoons.Value.Split(new char[] { ',', '\u0001' });
                StringWithRarity[] planets = new StringWithRarity[levels.Length];
                for (int i = 0; i < levels.Length; i++)
                {
                    planets[i] = new StringWithRarity(levels[i], dungeonOverrideRarity);
                }
                // Every listed level receives the same rarity, so "OffenseLevel,MarchLevel" with
                // rarity 150 gives each moon a weight of 150.
                BunkerWithContent.manualPlanetNameReferenceList = planets.ToList();
            }

            BunkerWithContent.dungeonSizeMin = 1f;
            BunkerWithContent.dungeonSizeMax = 3f;
            BunkerWithContent.dungeonSizeLerpPercentage = 0f;

            // Registration must happen before the patches; the prefix only acts once the game
            // generates a dungeon whose flow is this one.
            AssetBundleLoader.RegisterExtendedDungeonFlow(BunkerWithContent);
            harmony.PatchAll(typeof(MoreInteriorsDunGen));
            harmony.PatchAll(typeof(RoundManagerPatch));

            mls.LogInfo("More interiors for Lethal Company [Version 1.0.0] successfully loaded.");
        }

        /// <summary>
        /// Targets RoundManager so the prefix runs before vanilla scrap spawning.
        /// </summary>
        [HarmonyPatch(typeof(RoundManager))]
        internal class RoundManagerPatch
        {
            [HarmonyPatch("SpawnScrapInLevel")]
            [HarmonyPrefix]
            static bool SetItemSpawnPoints(ref SelectableLevel ___currentLevel, ref RuntimeDungeon ___dungeonGenerator)
            {

                // Returning true lets the original method run, so other interiors spawn scrap
                // unchanged.
                if (___dungeonGenerator.Generator.DungeonFlow.name != "bunkerflow")
                {
                    return true;
                }
                else
                    Debug.Log("ScrapSpawn was called");

                // The Bottles item is used only as a source of the game's real spawn position
                // groups; this dungeon's spawn points hold placeholder groups.
                SpawnableItemWithRarity bottles = ___currentLevel.spawnableScrap.Find(x => x.spawnableItem.itemName == "Bottles");

                if (bottles == null)
                {
                    // If the moon has no Bottles item, the placeholders stay in place and spawning
                    // proceeds with them.
                    Instance.mls.LogError("Failed to find bottle bin item for reference snatching; is this a custom moon without the bottle bin item?");
                    return true;
                }
                else
                    Debug.Log("Bottles was called");

                SpawnableItemWithRarity goldCup = ___currentLevel.spawnableScrap.Find(x => x.spawnableItem.itemName == "Golden cup");


                int generalCount = 0, tabletopCount = 0, smallCount = 0;

                ItemGroup generalItemGroup = bottles.spawnableItem.spawnPositionTypes.Find(x => x.name == "GeneralItemClass");
                ItemGroup tabletopItemGroup = bottles.spawnableItem.spawnPositionTypes.Find(x => x.name == "TabletopItems");
                // Without a golden cup on this moon, small-item spawn points fall back to the
                // tabletop group.
                ItemGroup smallItemGroup = goldCup != null ? goldCup.spawnableItem.spawnPositionTypes.Find(x => x.name == "SmallItems") : tabletopItemGroup;

                RandomScrapSpawn[] mapItemSpawns = GameObject.FindObjectsOfType<RandomScrapSpawn>();

                // Only spawn points whose group name matches one of the three placeholder names
                // are changed and counted; any other point keeps its group.
                foreach (RandomScrapSpawn spawnPoint in mapItemSpawns)
                {
                    string spawnName = spawnPoint.spawnableItems.name;

                    switch (spawnName)
                    {
                        case "GeneralItemClassDUMMY":
                            spawnPoint.spawnableItems = generalItemGroup;
                            generalCount++;
                            break;
                        case "TabletopItemsDUMMY":
                            spawnPoint.spawnableItems = tabletopItemGroup;
                            tabletopCount++;
                            break;
                        case "SmallItemsDUMMY":
                            spawnPoint.spawnableItems = smallItemGroup;
                            smallCount++;
                            break;
                    }
                    Debug.Log("Scrap Replacement was called");

                }

                Instance.mls.LogInfo($"Totals for scrap replacement: General: {generalCount}, Tabletop: {tabletopCount}, Small: {smallCount}");

                // A total below 10 only triggers a warning; for example 4 general, 3 tabletop and
                // 2 small gives 9 and logs it, yet spawning still proceeds.
                if ((generalCount + tabletopCount + smallCount) < 10)
                {
                    Instance.mls.LogWarning("Unusually low scrap spawn count; scrap may be sparse.");
                }
                // Always true, so the original scrap spawning runs with the replaced groups.
                return true;
            }
        }
    }
}
