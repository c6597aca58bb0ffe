/*
 * Stand-in for Unity's host services: Debug (to the console), Time (seconds since start), Application (network
 * reachability the host may set, identifier, persistent data path), LayerMask, JsonUtility (handing on to Newtonsoft),
 * PlayerPrefs (one JSON file under persistentDataPath, so a profile outlives the run) and Resources with TextAsset
 * (Resources/<path>.json beside the binaries).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time
        {
            // Read from the clock on each call here, unlike Unity, where the value stays the same
            // within a frame.
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public static class Application
    {
        private static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static NetworkReachability internetReachability
        {
            get { return reachability; }
            set { reachability = value; }
        }

        public static string identifier
        {
            // A fixed value here, where Unity gives the application's bundle identifier.
            get { return "com.example.game"; }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            // A fixed table here, where Unity looks names up in the project's layer settings.
            switch (layerName)
            {
                case "Default":
                    return 0;
                case "Character":
                    return 8;
                case "LineRender":
                    return 9;
            }
            return -1;
        }
    }

    /// <summary>
    /// Newtonsoft also writes public properties and skips private [SerializeField] fields, while
    /// Unity's JsonUtility does the opposite on both.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) ? Convert.ToInt32(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only a TextAsset read from a .json file loads here, while Unity loads any asset
            // type.
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file))
            {
                return null;
            }
            return (T)(Object)new TextAsset(File.ReadAllText(file));
        }
    }
}
