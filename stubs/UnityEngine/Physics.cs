// Stand-in for the Unity engine's physics, plain: colliders are boxes from their transforms; raycasts,
// sphere overlaps and capsule casts test those boxes; trigger colliders raise OnTriggerEnter/Exit when
// another box starts or stops overlapping theirs; a CharacterController stops on the top of a solid box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The project's layer table.</summary>
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground", "Rayhit", "HitPlayer", "Wall", "Player", "Barrier", "Drop", "Effect"
        };

        int mMask;
        public int value { get { return mMask; } set { mMask = value; } }
        public static implicit operator int(LayerMask m) { return m.mMask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mMask = i }; }

        public static int NameToLayer(string name)
        {
            int i = Array.IndexOf(names, name);
            return name.Length == 0 ? -1 : i;
        }
        public static int GetMask(params string[] layers)
        {
            int m = 0;
            foreach (string n in layers)
            {
                int i = NameToLayer(n);
                if (i >= 0) m |= 1 << i;
            }
            return m;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public bool isTrigger;

        /// <summary>The collider's box in local space.</summary>
        internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

        /// <summary>The world box: the local box's corners through the transform.</summary>
        public Bounds bounds
        {
            // Computed even for a disabled collider or an inactive object; Unity gives an empty
            // box then.
            get
            {
                Bounds b = LocalBox;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = transform.TransformPoint(c);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                Bounds r = new Bounds();
                r.center = (min + max) * 0.5f;
                r.extents = (max - min) * 0.5f;
                return r;
            }
        }

        internal bool Live { get { return !destroyed && mEnabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox { get { return new Bounds(center, size); } }
    }

    public enum CollisionFlags { None = 0, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }
        internal override Bounds LocalBox { get { return new Bounds(center, new Vector3(radius * 2f, height, radius * 2f)); } }

        /// <summary>Moves by the motion; a downward move stops on the top of a solid box below.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            float oldBottom = bounds.min.y;
            transform.position += motion;
            Bounds b = bounds;
            isGrounded = false;
            // An upward move skips every check, and a sideways move never stops at a wall; Unity's
            // Move slides along colliders and can report Sides or Above.
            if (motion.y > 1e-5f) return CollisionFlags.None;
            const float skin = 0.01f;
            float best = float.NegativeInfinity;
            foreach (Collider c in Physics.Colliders())
            {
                if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) continue;
                Bounds o = c.bounds;
                if (b.max.x < o.min.x || b.min.x > o.max.x || b.max.z < o.min.z || b.min.z > o.max.z) continue;
                float top = o.max.y;
                if (top <= oldBottom + skin && top >= b.min.y - skin && top > best) best = top;
            }
            if (best > float.NegativeInfinity)
            {
                transform.position += new Vector3(0, best - b.min.y, 0);
                isGrounded = true;
                return CollisionFlags.Below;
            }
            return CollisionFlags.None;
        }
    }

    public static class Physics
    {
        static readonly List<Collider> live = new List<Collider>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            live.Clear();
            touching.Clear();
        }

        internal static IEnumerable<Collider> Colliders()
        {
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Live) yield return col;
        }

        static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        /// <summary>Trigger enter and exit for the boxes that started or stopped overlapping.</summary>
        internal static void Simulate(List<GameObject> objects)
        {
            live.Clear();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.Live) live.Add(col);
            int n = live.Count;
            Bounds[] boxes = new Bounds[n];
            for (int i = 0; i < n; i++) boxes[i] = live[i].bounds;
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    // A pair fires when either one is a trigger; Unity also needs a Rigidbody on
                    // one of the two, and sends OnTriggerStay, which this stub never does.
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    Collider a = live[i], b = live[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now.Add((a, b));
                }
            List<(Collider, Collider)> exits = new List<(Collider, Collider)>();
            foreach (var p in touching) if (!now.Contains(p)) exits.Add(p);
            foreach (var p in exits)
            {
                touching.Remove(p);
                Send(p.Item1, p.Item2, "OnTriggerExit");
            }
            foreach (var p in now)
            {
                if (touching.Contains(p)) continue;
                touching.Add(p);
                Send(p.Item1, p.Item2, "OnTriggerEnter");
            }
        }

        static void Send(Collider a, Collider b, string message)
        {
            if (a.Live && b.Live) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (a.Live && b.Live) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// The default mask of -1 hits every layer; Unity's default leaves out the Ignore Raycast
        /// layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out RaycastHit hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo.distance = d;
                    hitInfo.point = ray.GetPoint(d);
                    hitInfo.collider = c;
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Colliders())
                if (InMask(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius) list.Add(c);
            return list.ToArray();
        }

        /// <summary>The boxes met by a capsule swept along the direction (its axis and ends tested as rays).</summary>
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds b = c.bounds;
                b.extents += Vector3.one * radius;
                float best = float.PositiveInfinity;
                for (int i = 0; i <= 4; i++)
                {
                    Vector3 o = Vector3.Lerp(point1, point2, i / 4f);
                    if (b.IntersectRay(new Ray(o, direction), out float d) && d <= maxDistance) best = Math.Min(best, d);
                }
                if (best < float.PositiveInfinity)
                    hits.Add(new RaycastHit { collider = c, distance = best, point = point1 + direction.normalized * best });
            }
            return hits.ToArray();
        }
    }
}
