// Stand-in for Unity's physics (UnityEngine): Collider, BoxCollider, CapsuleCollider, Rigidbody, RaycastHit, Physics. Colliders are world-space boxes; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Local center and size of the box; a plain collider is a unit box.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        /// <summary>The axis-aligned world box around the local box, from the transform's position, rotation and scale.</summary>
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            LocalBox(out var c, out var s);
            float sx = 1f, sy = 1f, sz = 1f;
            for (var t = transform; t != null; t = t.parent) { sx *= t.localScale.x; sy *= t.localScale.y; sz *= t.localScale.z; }
            var q = transform.rotation;
            var center = transform.position + q * new Vector3(c.x * sx, c.y * sy, c.z * sz);
            var ax = q * new Vector3(s.x * sx * 0.5f, 0f, 0f);
            var ay = q * new Vector3(0f, s.y * sy * 0.5f, 0f);
            var az = q * new Vector3(0f, 0f, s.z * sz * 0.5f);
            var e = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            min = center - e;
            max = center + e;
        }

        internal bool Live => this != null && enabled && gameObject.Running;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalBox(out Vector3 center, out Vector3 size) { center = this.center; size = this.size; }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>An upright capsule as its bounding box.</summary>
        internal override void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = this.center;
            size = new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f);
        }
    }

    /// <summary>
    /// There is no mass here. AddForce scales VelocityChange by fixedDeltaTime like Force, but
    /// Unity adds it at once. AddForce also changes velocity on a kinematic body, where Unity's
    /// AddForce has no effect.
    /// </summary>
    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        /// <summary>Changes velocity as a body of mass 1 would (an impulse at once, a force over one fixed step); nothing integrates it.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool autoSyncTransforms { get; set; } = true;

        static List<(Collider, Collider)> overlapping = new List<(Collider, Collider)>();

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (var c in EngineHost.ActiveComponents<Collider>()) if (c.Live) list.Add(c);
            return list;
        }

        /// <summary>The nearest live collider box the ray enters within maxDistance, on a layer in layerMask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            var d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.WorldBox(out var min, out var max);
                if (!RayBox(origin, d, min, max, out float dist) || dist > maxDistance || dist >= best) continue;
                best = dist;
                hitInfo = new RaycastHit { collider = c, point = origin + d * dist, distance = dist };
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// A ray that starts inside a box hits it at distance 0 here, but Unity's Raycast does not
        /// detect colliders that contain the ray origin.
        /// </summary>
        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float dist)
        {
            float tmin = 0f, tmax = float.MaxValue;
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        /// <summary>
        /// Called by the frame loop after each FixedUpdate pass: sends OnTriggerEnter to both objects of a pair
        /// (at least one a trigger) whose boxes start to overlap, and OnTriggerExit when they stop. As in Unity,
        /// a pair that ends because a collider was disabled, deactivated or destroyed gets no exit.
        /// </summary>
        internal static void StandInFixedUpdate()
        {
            var live = LiveColliders();
            var boxes = new (Vector3 min, Vector3 max)[live.Count];
            for (int i = 0; i < live.Count; i++) { live[i].WorldBox(out var mn, out var mx); boxes[i] = (mn, mx); }

            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    // No Rigidbody is required here, but Unity sends trigger messages only when
                    // one of the two has one; OnTriggerStay is never sent.
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    if (live[i].gameObject == live[j].gameObject) continue;
                    var a = boxes[i]; var b = boxes[j];
                    if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
                    now.Add((live[i], live[j]));
                }

            var before = new HashSet<(Collider, Collider)>(overlapping, PairComparer.Instance);
            var current = new HashSet<(Collider, Collider)>(now, PairComparer.Instance);
            overlapping = now;

            foreach (var p in before)
                if (!current.Contains(p)) Send(p, "OnTriggerExit");
            foreach (var p in now)
                if (!before.Contains(p)) Send(p, "OnTriggerEnter");
        }

        static void Send((Collider, Collider) p, string message)
        {
            if (!p.Item1.Live || !p.Item2.Live) return;
            // Only enabled scripts are reached, because SendMessageToScripts skips disabled ones,
            // but Unity also sends trigger messages to disabled MonoBehaviours.
            p.Item1.gameObject.SendMessageToScripts(message, p.Item2);
            p.Item2.gameObject.SendMessageToScripts(message, p.Item1);
        }

        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public static readonly PairComparer Instance = new PairComparer();
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) =>
                (ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2)) || (ReferenceEquals(a.Item1, b.Item2) && ReferenceEquals(a.Item2, b.Item1));
            public int GetHashCode((Collider, Collider) p) =>
                System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
        }
    }
}
