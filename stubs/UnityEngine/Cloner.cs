// Stand-in for the game engine's Instantiate (a deep copy of a hierarchy, its components and their fields): only what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs)
                CopyFields(from, to, from.GetType(), map);

            Transform t = root.transform;
            t.local = parent == null ? source.transform.position : source.transform.local;
            if (parent != null) t.Attach(parent);
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            EngineLoop.Started(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name) { tag = from.tag };
            to.active = from.active;
            to.transform.local = from.transform.local;
            to.transform.rotation = from.transform.rotation;
            to.transform.localScale = from.transform.localScale;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (Component c in from.components)
            {
                if (c is Transform) continue;
                Component copy = to.Attach(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.transform.children.ToList())
                CopyTree(child.gameObject, map, pairs).transform.Attach(to.transform);
            return to;
        }

        // Every field through the class hierarchy, except the engine's own bookkeeping and [NonSerialized] ones.
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            // A reference met twice maps to the same clone, so shared lists and [Serializable]
            // objects stay shared in the copy; Unity's serializer gives each field its own copy.
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type type = value.GetType();
            if (value is Object || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                map[value] = copy;
                if (!type.GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                    copy.Add(Map(item, map));
                return copy;
            }
            // Unity does not copy plain delegate fields; here each delegate whose target was
            // cloned is rebound to that clone.
            if (value is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x =>
                    x.Target is Object o && map.TryGetValue(o, out object target) ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x).ToArray());
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }
}
