// Stand-in for the game engine's Transform: positions follow the parent chain (no rotation or scale applied); only what the game's scripts and the host call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 local;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localPosition { get => local; set => local = value; }

        public Vector3 position
        {
            get => parentT is null ? local : parentT.position + local;
            set => local = parentT is null ? value : value - parentT.position;
        }

        public Transform parent { get => parentT; set => SetParent(value, true); }

        public Transform root => parentT is null ? this : parentT.root;

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = go.activeInHierarchy, wasLive = go.IsLive;
            Vector3 world = position;
            Attach(parent);
            if (worldPositionStays) position = world;
            EngineLoop.ParentChanged(go, was, wasLive);
        }

        // Re-parents without touching the local position or the life cycle.
        internal void Attach(Transform parent)
        {
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
        }

        // A path of child names under this transform ("Panel/Text"); inactive children too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/', System.StringSplitOptions.RemoveEmptyEntries))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }
}
