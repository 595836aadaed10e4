using System;
using System.IO;
using System.Linq;
using LethalLevelLoader;
using Xunit;

public class StartTests
{
    private static string[] Entries(ExtendedDungeonFlow flow)
    {
        return flow.manualPlanetNameReferenceList.Select(entry => $"{entry.Name}:{entry.Rarity}").ToArray();
    }

    [Fact]
    public void FirstStartWritesTheSettingsAndRegistersTheBunker()
    {
        string log = Host.Start();

        string settings = File.ReadAllText(Host.ConfigPath);
        Assert.Contains("BunkerRarity = 150", settings);
        Assert.Contains("BunkerMoonsList = OffenseLevel,MarchLevel", settings);
        Assert.Contains("BunkerGuaranteed = false", settings);
        ExtendedDungeonFlow flow = Assert.Single(AssetBundleLoader.RegisteredDungeonFlows);
        Assert.Equal("bunkerflow", flow.dungeonFlow.name);
        Assert.Equal(new[] { "OffenseLevel:150", "MarchLevel:150" }, Entries(flow));
        Assert.Contains("successfully loaded", log);
    }

    [Fact]
    public void RarityWrittenIntoTheSettingsIsRegisteredAtTheNextStart()
    {
        Host.Start();

        Host.Start("BunkerRarity = 40");

        Assert.Equal(new[] { "OffenseLevel:40", "MarchLevel:40" }, Entries(Assert.Single(AssetBundleLoader.RegisteredDungeonFlows)));
    }

    [Fact]
    public void MissingBundleIsLoggedAndNothingIsRegistered()
    {
        string bundle = Path.Combine(AppContext.BaseDirectory, "moreinterior_dungen");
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
}
