// Stand-in for Unity's physics, not Unity: colliders, raycasts and trigger contacts, with only the
// members that the game's scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public abstract class Collider : Component {
        private bool _enabled = true;

        /// <summary>
        /// Disabling drops the collider's contacts, so enabling it again enters them again.
        /// </summary>
        public bool enabled {
            get => _enabled;
            set {
                if (!value)
                    Physics.contacts.RemoveWhere(p => p.Item1 == this || p.Item2 == this);
                _enabled = value;
            }
        }

        internal abstract Vector3 Closest(Vector3 p);
        internal abstract bool Hit(Ray ray, out float distance);
    }

    public class BoxCollider : Collider {
        public Vector3 size = new Vector3(1, 1, 1);

        private Vector3 Half => new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, size.z * transform.localScale.z) * 0.5f;
        private Vector3 Min => transform.position - Half;
        private Vector3 Max => transform.position + Half;

        internal override Vector3 Closest(Vector3 p) =>
            new Vector3(Math.Clamp(p.x, Min.x, Max.x), Math.Clamp(p.y, Min.y, Max.y), Math.Clamp(p.z, Min.z, Max.z));

        internal bool Overlaps(BoxCollider b) =>
            Min.x <= b.Max.x && b.Min.x <= Max.x && Min.y <= b.Max.y && b.Min.y <= Max.y && Min.z <= b.Max.z && b.Min.z <= Max.z;

        internal override bool Hit(Ray ray, out float distance) {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { Min.x, Min.y, Min.z }, hi = { Max.x, Max.y, Max.z };
            for (int i = 0; i < 3; i++) {
                if (d[i] == 0) {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        near = float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = Math.Max(near, 0);
            return near <= far && far >= 0;
        }
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;

        internal override Vector3 Closest(Vector3 p) {
            var d = p - transform.position;
            return d.magnitude <= radius ? p : transform.position + d * (radius / d.magnitude);
        }

        internal override bool Hit(Ray ray, out float distance) {
            var m = ray.origin - transform.position;
            float b = m.x * ray.direction.x + m.y * ray.direction.y + m.z * ray.direction.z;
            float disc = b * b - (m.magnitude * m.magnitude - radius * radius);
            distance = disc < 0 ? 0 : Math.Max(-b - MathF.Sqrt(disc), 0);
            return disc >= 0 && -b + MathF.Sqrt(disc) >= 0;
        }
    }

    /// <summary>
    /// As in Unity, triggers come only where one of the two objects has a Rigidbody.
    /// </summary>
    public class Rigidbody : Component {
    }

    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit {
        public Collider collider;
    }

    public struct LayerMask {
        /// <summary>
        /// The project's one user layer, "Dot", is layer 8 as its settings would give it.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Dot" ? 8 : -1;
    }

    public static class Physics {
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders() =>
            Host.objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// The nearest enabled collider of an active object in the mask that the ray passes through.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            float best = maxDistance;
            foreach (var c in Colliders())
                if ((layerMask & 1 << c.gameObject.layer) != 0 && c.Hit(ray, out float d) && d <= best) {
                    best = d;
                    hitInfo.collider = c;
                }
            return hitInfo.collider != null;
        }

        private static bool Overlap(Collider a, Collider b) {
            if (a is SphereCollider s)
                return Vector3.Distance(b.Closest(s.transform.position), s.transform.position) <= s.radius;
            if (b is SphereCollider)
                return Overlap(b, a);
            return a is BoxCollider x && b is BoxCollider y && x.Overlaps(y);
        }

        /// <summary>
        /// Each pair that overlaps now and did not at the last frame gets OnTriggerEnter on both
        /// objects.
        /// </summary>
        internal static void Triggers() {
            var all = Colliders();
            var rigid = all.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((rigid[i] || rigid[j]) && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            var entered = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            foreach (var (a, b) in entered) {
                Enter(a, b);
                Enter(b, a);
            }
        }

        private static void Enter(Collider c, Collider other) {
            foreach (var b in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (c.gameObject.activeSelf && b.awake && b.enabled)
                    b.Send("OnTriggerEnter", other);
        }
    }
}
