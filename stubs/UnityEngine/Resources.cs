// Stand-in for the game engine's Resources: objects the host registers, ScriptableObjects from JSON files, blank art for missing sprites, textures and clips; only what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        // Host API: a prefab (or any object) that Load finds under the path.
        public static void Register(string path, Object obj) => registered[path] = obj;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object obj))
            {
                if (type.IsInstanceOfType(obj)) return obj;
                return obj is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            if (cache.TryGetValue(type.Name + ":" + path, out Object cached)) return cached;

            Object loaded = null;
            string file = Path.Combine(root, path + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file))
                loaded = FromJson(file, type, path);
            else if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(AudioClip))
            {
                // Any such path gives a new blank object here, where the engine returns null when
                // no asset lies at the path.
                loaded = (Object)Activator.CreateInstance(type);
                loaded.name = path;
            }
            if (loaded != null) cache[type.Name + ":" + path] = loaded;
            return loaded;
        }

        // Public fields set by name (the most derived one when a field hides another); engine objects are given by resource path.
        static Object FromJson(string file, Type type, string path)
        {
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            so.name = Path.GetFileName(path);
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                FieldInfo field = null;
                for (Type t = type; t != null && field == null; t = t.BaseType)
                    field = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                // Only public instance fields are filled here, so private SerializeField fields
                // keep their defaults and public NonSerialized fields are set, unlike the engine,
                // which stores the former and skips the latter.
                if (field != null) field.SetValue(so, Convert(p.Value, field.FieldType));
                else if (p.Name == "name") so.name = p.Value.GetString();
            }
            return so;
        }

        static object Convert(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ToString();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (typeof(Object).IsAssignableFrom(type))
                return string.IsNullOrEmpty(e.GetString()) ? null : Load(e.GetString(), type);
            if (type.IsArray)
            {
                var items = e.EnumerateArray().Select(x => Convert(x, type.GetElementType())).ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0]));
                return list;
            }
            // Field types not handled above, such as enums, throw here, where the engine would
            // store them.
            throw new NotSupportedException("Resources: no JSON conversion to " + type.Name);
        }
    }
}
