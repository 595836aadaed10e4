// Stand-in for BepInEx 5, the mod loader: the plug-in attributes, a plug-in's settings file kept
// at BepInEx/config/<GUID>.cfg under the working folder, and log sources that write to the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Name and Version are dropped in this stub, whereas BepInEx's attribute keeps all three
        /// values as properties.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
        }

        public string GUID { get; }
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1
        }

        /// <summary>
        /// Both arguments are ignored here, unlike BepInEx, which keeps the dependency GUID and
        /// flags; its enum also has SoftDependency.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags)
        {
        }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
            Config = new ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly string configPath;
        private readonly Dictionary<(string Section, string Key), string> values = new();
        private readonly List<(string Section, string Key)> boundEntries = new();

        // Reads the file when it exists: [Section] headers and "Key = Value" lines.
        public ConfigFile(string configPath)
        {
            this.configPath = configPath;
            if (!File.Exists(configPath))
            {
                return;
            }
            string section = "";
            foreach (string line in File.ReadAllLines(configPath).Select(text => text.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith("#") && equals > 0)
                {
                    values[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
                }
            }
        }

        // Returns the file's value, else the default, kept within the acceptable range, and
        // writes the file back with every entry bound so far.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            T value = values.TryGetValue((section, key), out string text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            if (configDescription?.AcceptableValues != null)
            {
                value = (T)configDescription.AcceptableValues.Clamp(value);
            }
            text = Convert.ToString(value, CultureInfo.InvariantCulture);
            values[(section, key)] = value is bool ? text.ToLowerInvariant() : text;
            boundEntries.Add((section, key));
            Save();
            return new ConfigEntry<T>(value);
        }

        private void Save()
        {
            List<string> lines = new List<string>();
            foreach (var section in boundEntries.GroupBy(entry => entry.Section))
            {
                lines.Add($"[{section.Key}]");
                foreach (var entry in section)
                {
                    // Only "Key = Value" lines are written, without the description and
                    // default-value comment lines that BepInEx writes above each setting.
                    lines.Add($"{entry.Key} = {values[entry]}");
                }
                lines.Add("");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(configPath));
            File.WriteAllLines(configPath, lines);
        }
    }

    public record ConfigEntry<T>(T Value);

    public record ConfigDescription(string Description, AcceptableValueBase AcceptableValues = null);

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    /// <summary>
    /// This stub does not check its bounds, unlike BepInEx's range, which rejects a minimum above
    /// the maximum.
    /// </summary>
    public class AcceptableValueRange<T>(T minValue, T maxValue) : AcceptableValueBase where T : IComparable
    {
        public override object Clamp(object value)
        {
            return minValue.CompareTo(value) > 0 ? minValue : maxValue.CompareTo(value) < 0 ? maxValue : value;
        }
    }
}

namespace BepInEx.Logging
{
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName)
        {
            return new ManualLogSource(sourceName);
        }
    }

    // Writes each line to the console as "[Level  :Source] text".
    public class ManualLogSource(string sourceName)
    {
        public void LogInfo(object data) => Log("Info", data);

        public void LogWarning(object data) => Log("Warning", data);

        public void LogError(object data) => Log("Error", data);

        private void Log(string level, object data)
        {
            Console.WriteLine($"[{level,-7}:{sourceName}] {data}");
        }
    }
}
