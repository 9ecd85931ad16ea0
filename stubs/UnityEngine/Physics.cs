// Stand-in for Unity's Physics, RaycastHit, LayerMask and QueryTriggerInteraction (UnityEngine):
// colliders as axis-aligned boxes (a turned box by the box around it); layers are not filtered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        // Unknown names get the next free number, stable for the run.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name that has no layer; this stub never does, since it adds
            // the name and returns its new index.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static List<Collider> Colliders() =>
            Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        static bool Active(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        static (Vector3 center, Vector3 half) Box(Collider c)
        {
            var t = c.transform;
            return (t.position + t.rotation * c.center, Around(t.rotation, c.HalfSize));
        }

        // Half size of the axis-aligned box around a box of half size h turned by q.
        static Vector3 Around(Quaternion q, Vector3 h)
        {
            Vector3 a = q * new Vector3(h.x, 0, 0), b = q * new Vector3(0, h.y, 0), c = q * new Vector3(0, 0, h.z);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y),
                Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        static bool Overlap((Vector3 center, Vector3 half) a, (Vector3 center, Vector3 half) b) =>
            Math.Abs(a.center.x - b.center.x) < a.half.x + b.half.x && Math.Abs(a.center.y - b.center.y) < a.half.y + b.half.y
            && Math.Abs(a.center.z - b.center.z) < a.half.z + b.half.z;

        static bool Hits(Collider c, QueryTriggerInteraction query) => query != QueryTriggerInteraction.Ignore || !c.isTrigger;

        // One physics step: OnTriggerEnter/OnTriggerExit for pairs, one a trigger, that began or
        // stopped overlapping. A pair lost because a collider went away sends nothing, as in Unity.
        internal static void Step()
        {
            var colliders = Colliders();
            var boxes = colliders.Select(Box).ToList();
            var bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    bool oneBody = a.go == b.go || bodies[i] is object && bodies[i] == bodies[j];
                    // Any overlapping pair with a trigger counts here, while Unity sends trigger
                    // messages only when at least one of the two colliders has a Rigidbody. Unity
                    // also sends OnTriggerStay each step, which this stub never does.
                    if ((a.isTrigger || b.isTrigger) && !oneBody && Overlap(boxes[i], boxes[j])) now.Add((a, b));
                }
            var entered = now.Where(pair => !touching.Contains(pair)).ToList();
            var exited = touching.Where(pair => !now.Contains(pair) && Active(pair.Item1) && Active(pair.Item2)).ToList();
            touching = now;
            foreach (var (a, b) in entered) { Tell(a, b, "OnTriggerEnter"); Tell(b, a, "OnTriggerEnter"); }
            foreach (var (a, b) in exited) { Tell(a, b, "OnTriggerExit"); Tell(b, a, "OnTriggerExit"); }
        }

        // To every script (enabled or not, as in Unity) of the collider's object and of its Rigidbody's.
        static void Tell(Collider self, Collider other, string message)
        {
            var receivers = new List<GameObject> { self.gameObject };
            var body = self.GetComponentInParent<Rigidbody>();
            if (body is object && body.go != self.go) receivers.Add(body.go);
            foreach (var g in receivers.Where(g => !g.destroyed && g.activeInHierarchy))
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) m.Send(message, other);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var box = (center, Around(orientation, halfExtents));
            return Colliders().Where(c => Hits(c, queryTriggerInteraction) && Overlap(Box(c), box)).ToArray();
        }

        // The ray from origin against each box grown by radius; a box around origin is hit at distance 0.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders().Where(c => Hits(c, queryTriggerInteraction)))
            {
                var (center, half) = Box(c);
                float near = 0, far = maxDistance;
                bool hit = true;
                for (int k = 0; k < 3; k++)
                {
                    // Growing each half size by radius gives a box with square corners, so near a
                    // box's corner this stub can report hits that Unity's rounded sweep misses.
                    float o = Axis(origin, k) - Axis(center, k), d = Axis(dir, k), h = Axis(half, k) + radius;
                    if (Math.Abs(d) < 1e-9f) { hit &= Math.Abs(o) <= h; continue; }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // For a box that already holds origin, the point here is origin; Unity gives the
                // zero vector as the point for such starting overlaps.
                if (hit && near <= far) hits.Add(new RaycastHit { collider = c, distance = near, point = origin + dir * near });
            }
            return hits.ToArray();
        }

        static float Axis(Vector3 v, int k) => k == 0 ? v.x : k == 1 ? v.y : v.z;
    }
}
