// Stand-in for the game engine's 2D physics: bodies move by velocity and gravity, colliders are axis-aligned boxes; only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
    }

    public class Collider2D : Behaviour
    {
        static long ids;
        [NonSerialized] internal readonly long id = ++ids;

        public bool isTrigger { get; set; }

        internal virtual Vector2 Size => Vector2.zero;
        /// <summary>
        /// Only the position counts here, while Unity's box also follows the collider's offset and
        /// the transform's scale and rotation.
        /// </summary>
        internal Vector2 Center => transform.position;

        // The nearest body up the parent chain.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2 Size => size;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    static class Physics2D
    {
        const float Gravity = -9.81f;
        static Dictionary<(long, long), (Collider2D a, Collider2D b)> contacts = new Dictionary<(long, long), (Collider2D, Collider2D)>();

        public static void Clear() => contacts.Clear();

        public static void Step(float dt)
        {
            foreach (Rigidbody2D body in EngineLoop.Active<Rigidbody2D>())
            {
                body.velocity += new Vector2(0, Gravity * body.gravityScale * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            var colliders = EngineLoop.Active<Collider2D>().Where(c => c.isEnabled).ToList();
            var now = new Dictionary<(long, long), (Collider2D a, Collider2D b)>();
            // Every overlapping pair gets messages here, even when neither side has a Rigidbody2D,
            // which Unity requires before it sends any collision or trigger message.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!Overlap(a, b)) continue;
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        Land(a, b);
                        Land(b, a);
                    }
                    now[Key(a, b)] = (a, b);
                }

            foreach (var pair in now)
                Send(pair.Value.a, pair.Value.b, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in contacts)
                if (!now.ContainsKey(pair.Key))
                    Send(pair.Value.a, pair.Value.b, "Exit");
            contacts = now;
        }

        static (long, long) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = a.Center - b.Center, s = (a.Size + b.Size) / 2;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y;
        }

        // A dynamic body moving down onto a solid without a dynamic body is put back on top of it.
        static void Land(Collider2D a, Collider2D b)
        {
            Rigidbody2D body = a.attachedRigidbody, other = b.attachedRigidbody;
            if (body == null || other != null || body.velocity.y > 0 || a.Center.y < b.Center.y) return;
            float push = b.Center.y + b.Size.y / 2 - (a.Center.y - a.Size.y / 2);
            body.transform.position += new Vector3(0, push, 0);
            body.velocity = new Vector2(body.velocity.x, 0);
        }

        // Each side gets the message with the other's collider (a Collision2D for solid pairs).
        static void Send(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (self.destroyed || !self.go.activeInHierarchy) continue;
                if (trigger)
                    EngineLoop.SendMessage(self.go, "OnTrigger" + phase + "2D", other, true);
                else
                    EngineLoop.SendMessage(self.go, "OnCollision" + phase + "2D", new Collision2D
                    {
                        gameObject = other.go,
                    }, true);
            }
        }
    }
}
