// Stand-in for the Unity engine: 2D physics. Rigidbody2D moves its transform by velocity with gravity
// (−9.81 × gravityScale); colliders (box, circle; a plain Collider2D is a 1 × 1 box) overlap in world space and
// send OnTriggerEnter2D/OnTriggerExit2D to both sides. There is no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        Vector2 m_force;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>A force, as Unity's default mode: it acts over one fixed step.</summary>
        public void AddForce(Vector2 force) { m_force += force; }

        internal void Step(float dt)
        {
            velocity += m_force / mass * Time.fixedDeltaTime;
            m_force = Vector2.zero;
            velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual Vector2 Extents { get { return new Vector2(0.5f, 0.5f); } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 e = Extents;
                return new Bounds(transform.position, new Vector3(Math.Abs(e.x * s.x) * 2, Math.Abs(e.y * s.y) * 2, 0));
            }
        }

        public bool OverlapPoint(Vector2 p)
        {
            Bounds b = bounds;
            return Math.Abs(p.x - b.center.x) <= b.extents.x && Math.Abs(p.y - b.center.y) <= b.extents.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Extents { get { return size / 2; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// The circle is tested as its square bounds, so the corners of that square count as
        /// overlap. Unity tests the circle itself.
        /// </summary>
        internal override Vector2 Extents { get { return new Vector2(radius, radius); } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            s_contacts.Clear();
        }

        static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Scene.AllActive())
                foreach (Component c in go.m_components)
                    if (c is Collider2D && ((Collider2D)c).enabled && !c.m_destroyed) list.Add((Collider2D)c);
            return list;
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Scene.AllActive())
                foreach (Component c in go.m_components)
                    if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
            foreach (Rigidbody2D rb in bodies) rb.Step(dt);

            List<Collider2D> colliders = ActiveColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Here any two colliders on different objects trigger, with no Rigidbody2D
                    // needed. In Unity, at least one collider of the pair must have a Rigidbody2D.
                    if (a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now)
                if (!s_contacts.Contains(pair)) Notify(pair, "OnTriggerEnter2D");
            foreach (var pair in s_contacts)
                if (!now.Contains(pair) && !pair.Item1.m_destroyed && !pair.Item2.m_destroyed) Notify(pair, "OnTriggerExit2D");
            s_contacts = now;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x
                && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y;
        }

        static void Notify((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.m_destroyed || other.m_destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (Component c in self.gameObject.m_components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled) Messages.Send(c, message, other);
        }

        /// <summary>The game casts with a zero direction: every collider that holds the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            // direction is ignored, and only colliders holding origin are returned. Unity's
            // RaycastAll casts along direction and returns hits sorted by distance.
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders())
                if (c.OverlapPoint(origin)) hits.Add(new RaycastHit2D { collider = c });
            return hits.ToArray();
        }
    }
}
