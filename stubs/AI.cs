// Stand-in for the Unity engine's navigation (UnityEngine.AI), not the engine: the scene declares its
// baked navmesh as triangles, and an agent walks straight to its destination on that surface.
namespace UnityEngine.AI
{
    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        static NavMeshTriangulation baked = new NavMeshTriangulation { vertices = new Vector3[0], indices = new int[0] };

        /// <summary>A scene declares its baked navmesh.</summary>
        public static void Bake(Vector3[] vertices, int[] indices) => baked = new NavMeshTriangulation { vertices = vertices, indices = indices };

        public static NavMeshTriangulation CalculateTriangulation() => baked;

        /// <summary>The nearest navmesh point within the distance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var p = Nearest(sourcePosition);
            hit = new NavMeshHit { position = p };
            return Vector3.Distance(p, sourcePosition) <= maxDistance;
        }

        internal static Vector3 Nearest(Vector3 p)
        {
            Vector3 best = p;
            float bestDistance = float.MaxValue;
            var v = baked.vertices;
            for (int i = 0; i + 2 < baked.indices.Length; i += 3)
            {
                var q = OnTriangle(p, v[baked.indices[i]], v[baked.indices[i + 1]], v[baked.indices[i + 2]]);
                if (Vector3.Distance(p, q) < bestDistance)
                {
                    bestDistance = Vector3.Distance(p, q);
                    best = q;
                }
            }
            return best;
        }

        /// <summary>The point of triangle abc nearest to p, found by the region p lies in.</summary>
        static Vector3 OnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a;
            float d1 = Vector3.Dot(ab, p - a), d2 = Vector3.Dot(ac, p - a);
            if (d1 <= 0 && d2 <= 0) return a;
            float d3 = Vector3.Dot(ab, p - b), d4 = Vector3.Dot(ac, p - b);
            if (d3 >= 0 && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
            float d5 = Vector3.Dot(ab, p - c), d6 = Vector3.Dot(ac, p - c);
            if (d6 >= 0 && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
            float sum = va + vb + vc;
            return a + ab * (vb / sum) + ac * (vc / sum);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = NavMesh.Nearest(target);
            hasPath = true;
            return true;
        }

        /// <summary>While enabled, walks its object to the destination and keeps it on the navmesh.</summary>
        void Update()
        {
            var p = transform.position;
            if (hasPath)
            {
                p = Vector3.MoveTowards(p, destination, speed * Time.deltaTime);
                hasPath = Vector3.Distance(p, destination) > 1e-3f;
            }
            transform.position = NavMesh.Nearest(p);
            var body = GetComponent<Rigidbody>();
            if (body != null) body.velocity = Vector3.zero;
        }
    }
}
