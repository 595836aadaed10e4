/*
 * Checks what the plug-in writes to its settings file and registers with LethalLevelLoader at
 * start-up, each test starting it through Host with the given settings lines. The cases cover
 * first-start defaults, a rarity read back from the file, a missing asset bundle, the moon-list
 * presets and the guaranteed flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LethalLevelLoader;
using Xunit;

public class StartTests
{
    private static string Entries(List<StringWithRarity> entries)
    {
        return string.Join(",", entries.Select(entry => $"{entry.Name}:{entry.Rarity}"));
    }

    private static string Moons()
    {
        // Assert.Single also fails unless exactly one flow is registered; Host.Start clears the
        // list first, so earlier tests do not add to it.
        return Entries(Assert.Single(AssetBundleLoader.RegisteredDungeonFlows).manualPlanetNameReferenceList);
    }

    [Fact]
    public void FirstStartWritesTheSettingsAndRegistersTheBunker()
    {
        string log = Host.Start();

        string settings = File.ReadAllText(Host.ConfigPath);
        Assert.Contains("BunkerRarity = 150", settings);
        Assert.Contains("BunkerMoonsList = OffenseLevel,MarchLevel", settings);
        // The stub's Bind writes booleans in lower case, which is why "false" matches.
        Assert.Contains("BunkerGuaranteed = false", settings);
        Assert.Equal("bunkerflow", AssetBundleLoader.RegisteredDungeonFlows[0].dungeonFlow.name);
        Assert.Equal("OffenseLevel:150,MarchLevel:150", Moons());
        Assert.Contains("successfully loaded", log);
    }

    [Fact]
    public void RarityWrittenIntoTheSettingsIsRegisteredAtTheNextStart()
    {
        Host.Start();

        // The first start writes the defaults; this one replaces the file with just this line, and
        // 40 reaches each moon entry.
        Host.Start("BunkerRarity = 40");

        Assert.Equal("OffenseLevel:40,MarchLevel:40", Moons());
    }

    [Fact]
    public void MissingBundleIsLoggedAndNothingIsRegistered()
    {
        string bundle = Path.Combine(AppContext.BaseDirectory, "moreinterior_dungen");
        // With the bundle file away from the test binary folder, the stub's LoadFromFile returns
        // null; finally puts it back so later tests still load it.
        File.Move(bundle, bundle + ".away");
        try
        {
            string log = Host.Start();

            Assert.Contains("[Error  :MoreInteriorsDunGen] Failed to load Bunker Dungeon assets.", log);
            Assert.Empty(AssetBundleLoader.RegisteredDungeonFlows);
        }
        finally
        {
            File.Move(bundle + ".away", bundle);
        }
    }

    // A preset is used alone: it registers its group and no moon name, whatever its case.
    [Theory]
    [InlineData("All", "Lethal Company:7", "Custom:7", "")]
    [InlineData("Vanilla", "Lethal Company:7", "", "")]
    [InlineData("MODDED", "", "Custom:7", "")]
    [InlineData("Paid", "", "", "1-9999:7")]
    [InlineData("free", "", "", "0-0:7")]
    public void PresetRegistersTheBunkerForItsGroup(string moons, string contentSources, string levelTags, string routePrices)
    {
        // Matching is case-blind, as "MODDED" and "free" show; "Paid" gives a route price range of
        // 1 to 9999 and "free" 0 to 0, each with rarity 7.
        Host.Start("BunkerRarity = 7", "BunkerMoonsList = " + moons);

        ExtendedDungeonFlow flow = Assert.Single(AssetBundleLoader.RegisteredDungeonFlows);
        Assert.Empty(flow.manualPlanetNameReferenceList);
        Assert.Equal(contentSources, Entries(flow.manualContentSourceNameReferenceList));
        Assert.Equal(levelTags, Entries(flow.dynamicLevelTagsList));
        Assert.Equal(routePrices, string.Join(",", flow.dynamicRoutePricesList.Select(price => $"{price.Range.x}-{price.Range.y}:{price.Rarity}")));
    }

    [Fact]
    public void GuaranteedBunkerIsRegisteredWithTheWeight99999()
    {
        Host.Start("BunkerGuaranteed = true");

        // The guaranteed flag replaces the default 150 with 99999 for each moon in the list.
        Assert.Equal("OffenseLevel:99999,MarchLevel:99999", Moons());
    }
}
