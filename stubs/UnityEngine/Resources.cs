// Stand-in for the Unity engine (not Unity's code): Resources (assets read from files under <program>/Resources),
// TextAsset and JsonUtility. The file format is the team's, not Unity's; see Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }

        public override string ToString() { return m_Text; }
    }

    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".md", ".json" };
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // Under AppContext.BaseDirectory/Resources: "<path>.json" is an asset of the class its "m_Script" names (else
        // the type asked for), filled by JsonUtility; "<path>.txt" (etc.) a TextAsset; else a GameObject kept with
        // Host.KeepAsPrefab under the path or its last part (or a component of it); else, for art types (GameObject, Sprite,
        // Texture2D, Material, AudioClip ...), a blank placeholder named after the path's last part. The same path
        // gives the same instance until Host.Reset. Unknown paths of other types give null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object found;
            if (type != typeof(TextAsset) && File.Exists(file + ".json"))
            {
                if (!cache.TryGetValue(path, out found))
                {
                    found = LoadJson(path, name, File.ReadAllText(file + ".json"), type);
                }
                return type.IsInstanceOfType(found) ? found : null;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in textExtensions)
                {
                    if (File.Exists(file + ext))
                    {
                        if (!cache.TryGetValue("text:" + path, out found))
                        {
                            found = new TextAsset(File.ReadAllText(file + ext));
                            found.name = name;
                            cache["text:" + path] = found;
                        }
                        return found;
                    }
                }
            }
            GameObject prefab;
            if ((Runtime.prefabs.TryGetValue(path, out prefab) || Runtime.prefabs.TryGetValue(name, out prefab)) && prefab != null)
            {
                return type.IsAssignableFrom(typeof(GameObject)) ? prefab : typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            }
            if (type == typeof(GameObject))
            {
                // A model nobody kept is art too: an empty prefab named after the path.
                return Host.KeepAsPrefab(new GameObject(name));
            }
            // Unity gives null for any path with no asset behind it; this stub instead makes a
            // placeholder here for art types, and above for GameObject.
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object) && type != typeof(GameObject)
                && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string key = type.FullName + ":" + path;
                if (!cache.TryGetValue(key, out found))
                {
                    found = (Object)Runtime.New(type);
                    found.name = name;
                    cache[key] = found;
                }
                return found;
            }
            return null;
        }

        private static Object LoadJson(string path, string name, string json, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement script;
                if (doc.RootElement.TryGetProperty("m_Script", out script))
                {
                    type = FindType(script.GetString());
                    if (type == null)
                    {
                        throw new InvalidDataException("Resources/" + path + ".json: no class " + script.GetString());
                    }
                }
                if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || type == typeof(Object) || type == typeof(ScriptableObject))
                {
                    throw new InvalidDataException("Resources/" + path + ".json: cannot make an asset of " + type + " (name a class in m_Script)");
                }
                Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Runtime.New(type);
                asset.name = name;
                cache[path] = asset;
                JsonUtility.Fill(asset, doc.RootElement);
                return asset;
            }
        }

        private static Type FindType(string fullName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(fullName);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        internal static void Clear() { cache.Clear(); }
    }

    // Fills the fields Unity's serializer would (public or [SerializeField]); a field of a Unity object type takes an
    // asset path, resolved by Resources.Load(path, fieldType).
    public static class JsonUtility
    {
        internal static void Fill(object target, JsonElement json)
        {
            if (json.ValueKind != JsonValueKind.Object)
            {
                throw new ArgumentException("JSON must be an object to fill a " + target.GetType().Name + ", not " + json.ValueKind);
            }
            foreach (FieldInfo f in Runtime.SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value))
                {
                    f.SetValue(target, Read(value, f.FieldType, f.GetValue(target)));
                }
            }
        }

        private static object Read(JsonElement e, Type t, object existing)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (t == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            }
            if (t.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive)
            {
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                return Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            // The JSON holds an asset path that is loaded through Resources, unlike Unity's
            // JsonUtility, which writes such references as instance IDs rather than paths.
            if (typeof(Object).IsAssignableFrom(t))
            {
                string path = e.GetString();
                return string.IsNullOrEmpty(path) ? null : Resources.Load(path, t);
            }
            if (t.IsArray)
            {
                Type element = t.GetElementType();
                Array array = Array.CreateInstance(element, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    array.SetValue(Read(item, element, null), i++);
                }
                return array;
            }
            Type listElement = Runtime.ListElementType(t);
            if (listElement != null)
            {
                IList list = (IList)Runtime.New(t);
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Read(item, listElement, null));
                }
                return list;
            }
            object obj = existing ?? Runtime.New(t);
            Fill(obj, e);
            return obj;
        }
    }
}
