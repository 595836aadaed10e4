// Stand-in for the Unity engine: plain objects that keep their name and stay findable, and asset
// bundles read from a text file that lists their asset paths, one a line. No scenes, no rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> liveObjects = new();

        public string name;

        public Object()
        {
            liveObjects.Add(this);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return liveObjects.OfType<T>().ToArray();
        }
    }

    public class MonoBehaviour : Object
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        // Creates the component and calls its Awake, as Unity does when a component is added.
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { name = name };
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class AssetBundle : Object
    {
        private string[] assetPaths;

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle { assetPaths = File.ReadAllLines(path) } : null;
        }

        public T LoadAsset<T>(string name) where T : Object, new()
        {
            return assetPaths.Contains(name) ? new T { name = Path.GetFileNameWithoutExtension(name) } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}
