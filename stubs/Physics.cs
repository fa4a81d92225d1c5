// Stand-in for the Unity engine's physics (UnityEngine), not the engine: axis-aligned boxes with no
// rotation, trigger messages, falling bodies that stop on what they land on, and ray casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>A box around its object's position, scaled by the object's scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Min => Centre - Half;
        internal Vector3 Max => Centre + Half;
        Vector3 Centre => transform.position + Vector3.Scale(center, transform.lossyScale);
        Vector3 Half
        {
            get
            {
                var s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        internal bool Overlaps(BoxCollider o) =>
            Min.x < o.Max.x && Max.x > o.Min.x && Min.y < o.Max.y && Max.y > o.Min.y && Min.z < o.Max.z && Max.z > o.Min.z;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public float mass = 1;

        /// <summary>A force over one step.</summary>
        public void AddForce(Vector3 force) => velocity += force * (Time.deltaTime / mass);
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public enum QueryTriggerInteraction { Ignore }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> names = new Dictionary<string, int>();
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>A scene declares its user layers by name.</summary>
        public static void Declare(string name, int layer) => names[name] = layer;
        public static int NameToLayer(string name) => names.TryGetValue(name, out var layer) ? layer : -1;
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Colliders() =>
            Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled).ToList();

        /// <summary>The nearest collider hit within the distance whose layer is in the mask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hit = default;
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (var c in Colliders())
            {
                if ((query == QueryTriggerInteraction.Ignore && c.isTrigger) || ((layerMask >> c.gameObject.layer) & 1) == 0) continue;
                float enter = 0, exit = float.MaxValue;
                float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
                float[] min = { c.Min.x, c.Min.y, c.Min.z }, max = { c.Max.x, c.Max.y, c.Max.z };
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < min[i] || o[i] > max[i]) exit = -1;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                    exit = System.Math.Min(exit, System.Math.Max(t1, t2));
                }
                // A ray that starts inside a box does not hit it, as in the engine.
                bool inside = o[0] > min[0] && o[0] < max[0] && o[1] > min[1] && o[1] < max[1] && o[2] > min[2] && o[2] < max[2];
                if (enter <= exit && !inside && enter <= nearest)
                {
                    nearest = enter;
                    hit = new RaycastHit { point = origin + direction * enter, collider = c };
                }
            }
            return hit.collider != null;
        }

        /// <summary>Moves the bodies, then sends the trigger messages of what began or stopped overlapping.</summary>
        internal static void Step()
        {
            var colliders = Colliders();
            // Bodies move once per call by Time.deltaTime, and any new solid overlap zeroes the
            // whole velocity. Unity instead steps on its fixed time step and resolves contacts
            // with friction and bounce.
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity) body.velocity += gravity * Time.deltaTime;
                var from = body.transform.position;
                var box = body.GetComponent<BoxCollider>();
                var before = Solids(box, colliders);
                body.transform.position = from + body.velocity * Time.deltaTime;
                var after = Solids(box, colliders);
                if (after.Count == 0) continue;
                body.velocity = Vector3.zero;
                if (after.All(before.Contains))
                {
                    body.transform.position = from;
                    continue;
                }
                // Only OnCollisionEnter is sent here; no OnCollisionStay or OnCollisionExit ever
                // follows, unlike Unity.
                foreach (var other in after.Except(before))
                {
                    foreach (var c in box.gameObject.components.ToArray()) Frames.Send(c, "OnCollisionEnter", new Collision { collider = other });
                    foreach (var c in other.gameObject.components.ToArray()) Frames.Send(c, "OnCollisionEnter", new Collision { collider = box });
                }
            }

            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    // Any two colliders on different objects make a pair when one of them is a
                    // trigger, with no Rigidbody needed, unlike Unity, which sends trigger
                    // messages only when at least one of the two objects has a Rigidbody.
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && a.Overlaps(b))
                    {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var pair in now.Except(touching).ToList()) Tell(pair, "OnTriggerEnter");
            foreach (var pair in touching.Except(now).ToList())
            {
                if (colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)) Tell(pair, "OnTriggerExit");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static List<BoxCollider> Solids(BoxCollider box, List<BoxCollider> colliders) =>
            box == null || box.isTrigger ? new List<BoxCollider>()
                : colliders.Where(c => !c.isTrigger && c.gameObject != box.gameObject && box.Overlaps(c)).ToList();

        static void Tell((BoxCollider a, BoxCollider b) pair, string message)
        {
            foreach (var c in pair.a.gameObject.components.ToArray()) Frames.Send(c, message, pair.b);
            foreach (var c in pair.b.gameObject.components.ToArray()) Frames.Send(c, message, pair.a);
        }
    }
}
