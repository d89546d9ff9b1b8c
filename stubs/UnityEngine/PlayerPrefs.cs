// Stand-in for the Unity engine (not Unity's code): PlayerPrefs, kept in PlayerPrefs.json under persistentDataPath
// ({"key": {"int": 1}, "other": {"string": "x"}, ...}) and written on every change, so a new process sees them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is an int, a float or a string.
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
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        {
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                foreach (JsonProperty v in p.Value.EnumerateObject())
                                {
                                    values[p.Name] = v.Name == "int" ? v.Value.GetInt32()
                                        : v.Name == "float" ? v.Value.GetSingle() : (object)v.Value.GetString();
                                }
                            }
                        }
                    }
                }
                return values;
            }
        }

        // Read again from the file on next use (after persistentDataPath changed, or a Host.Reset).
        internal static void Reload() { values = null; }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each Set writes the whole file at once, unlike Unity, which keeps changes in memory
            // and writes them only on Save or when the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            using (FileStream fs = File.Create(FilePath))
            using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in Values)
                {
                    w.WriteStartObject(pair.Key);
                    if (pair.Value is int)
                    {
                        w.WriteNumber("int", (int)pair.Value);
                    }
                    else if (pair.Value is float)
                    {
                        w.WriteNumber("float", (float)pair.Value);
                    }
                    else
                    {
                        w.WriteString("string", (string)pair.Value);
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
        }
    }
}
