// Stand-in for UnityEngine: PlayerPrefs, kept in one JSON file in Engine.DataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                string file = FilePath;
                if (data == null || loadedFrom != file)
                {
                    data = new Dictionary<string, object>();
                    loadedFrom = file;
                    if (File.Exists(file))
                    {
                        foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(file)))
                        {
                            data[p.Key] = p.Value.Type == JTokenType.Integer ? (int)p.Value
                                : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
                        }
                    }
                }
                return data;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Data.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            JObject json = new JObject();
            foreach (KeyValuePair<string, object> p in Data)
            {
                json[p.Key] = p.Value is int i ? new JValue(i) : p.Value is float f ? new JValue(f) : new JValue((string)p.Value);
            }
            string tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, json.ToString());
            File.Move(tmp, loadedFrom, true);
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            // The file is rewritten on every Set, whereas Unity may keep changes in memory until
            // Save or quit, so a value here survives a process that dies right after it is set.
            Save();
        }

        internal static void Unload()
        {
            data = null;
        }
    }
}
