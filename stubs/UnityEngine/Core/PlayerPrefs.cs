// Stand-in for Unity's UnityEngine.PlayerPrefs (engine stand-in, not Unity's code): a JSON file in the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static bool loaded;

        static string FilePath => Path.Combine(EngineLoop.dataFolder, "playerprefs.json");

        internal static void Reload()
        {
            values.Clear();
            loaded = false;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (loaded) return values;
                loaded = true;
                if (!File.Exists(FilePath)) return values;
                foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                {
                    string v = kv.Value.Substring(2);
                    values[kv.Key] = kv.Value[0] == 'i' ? int.Parse(v, CultureInfo.InvariantCulture)
                        : kv.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return values;
            }
        }

        static T Get<T>(string key, T fallback) => Values.TryGetValue(key, out object v) && v is T t ? t : fallback;

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once in this stub, whereas Unity keeps changes
            // in memory until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            var data = new Dictionary<string, string>();
            foreach (var kv in Values)
            {
                data[kv.Key] = kv.Value switch
                {
                    int i => "i:" + i.ToString(CultureInfo.InvariantCulture),
                    float f => "f:" + f.ToString("R", CultureInfo.InvariantCulture),
                    _ => "s:" + kv.Value
                };
            }
            Directory.CreateDirectory(EngineLoop.dataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }
    }
}
