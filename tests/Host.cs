using System;
using System.IO;
using System.Linq;
using LethalLevelLoader;
using UnityEngine;
using Xunit;

// The tests share the working folder, the console and Harmony's process-wide patches.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the host's part, as the example does.
public static class Host
{
    public const string ConfigPath = "BepInEx/config/MoreInteriors.cfg";

    // Writes the settings lines under [General] (none: a first start), adds the plug-in as the
    // mod loader does and returns its log. Earlier patches go, so the prefix runs once a round.
    public static string Start(params string[] settings)
    {
        if (settings.Length > 0)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllLines(ConfigPath, settings.Prepend("[General]"));
        }
        else if (File.Exists(ConfigPath))
        {
            File.Delete(ConfigPath);
        }
        new HarmonyLib.Harmony("MoreInteriors").UnpatchAll("MoreInteriors");
        AssetBundleLoader.RegisteredDungeonFlows.Clear();
        return Capture(() => new GameObject("MoreInteriors").AddComponent<MoreInteriorsDunGen.MoreInteriorsDunGen>());
    }

    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
