// Stand-in for the game engine's GameObject: only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, asset;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            EngineLoop.Register(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // A live object: not destroyed and not part of an asset (a prefab made by EngineLoop.Prefab).
        internal bool IsLive => !destroyed && !transform.root.gameObject.asset;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            EngineLoop.ActiveChanged(this, was);
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            EngineLoop.Added(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            Tree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        // This object and everything under it, parents first.
        internal static List<GameObject> Tree(GameObject go)
        {
            var list = new List<GameObject>();
            AddTree(go, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children) AddTree(child.gameObject, list);
        }

        // A name, or a path of names from a root ("Canvas/Panel/Text"); active objects only.
        public static GameObject Find(string name)
        {
            if (!name.Contains('/'))
                return EngineLoop.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in EngineLoop.Objects.Where(g => g.transform.parent is null && g.name == parts[0]))
            {
                Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws for a tag
        /// missing from its tag list.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            EngineLoop.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}
