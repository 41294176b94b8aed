// Stand-in for the Unity engine API (UnityEngine): colliders with world bounds from their size and transform
// (box, sphere and capsule of their default size, character controller as a capsule), Physics queries tested
// against them with layer masks and trigger flags, Rigidbody moving by its velocity each fixed step, and a
// CharacterController whose Move slides it along the colliders it meets. No collision response or messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        /// <summary>
        /// This is always the hit collider's own transform; Unity gives the transform of the
        /// attached Rigidbody when the collider has one.
        /// </summary>
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }

    public abstract class Collider : Component
    {
        bool _enabled = true;
        internal override bool IsEnabledSelf => _enabled;
        public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); } }
        public bool isTrigger;
        public Bounds bounds { get { var b = LocalBox(); return WorldAabb(b.center, b.size); } }

        /// <summary>The box this collider fills in its own space (for the AABB and for box tests).</summary>
        internal abstract Bounds LocalBox();
        /// <summary>Ray hit against the shape grown by radius (a sphere cast); false when missed.</summary>
        internal abstract bool Cast(Vector3 origin, Vector3 dir, float radius, float maxDistance, out float distance, out Vector3 normal);
        public abstract Vector3 ClosestPoint(Vector3 position);

        protected Bounds WorldAabb(Vector3 c, Vector3 size)
        {
            var m = transform.localToWorldMatrix;
            var b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(m.MultiplyPoint3x4(c + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }

        protected float MaxScale { get { var s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

        // ---- shared shape tests (world space) ----
        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            var oc = o - c;
            float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - r * r;
            t = 0f;
            if (cc <= 0f) return true;              // starts inside
            float disc = b * b - cc;
            if (disc < 0f || b > 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return true;
        }

        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t, out Vector3 normal)
        {
            t = float.MaxValue; normal = Vector3.up;
            var ab = b - a; float len2 = ab.sqrMagnitude;
            if (len2 < 1e-8f) { if (!RaySphere(o, d, a, r, out t)) return false; normal = (o + d * t - a).normalized; return true; }
            if ((ClosestOnSegment(o, a, b) - o).sqrMagnitude <= r * r) { t = 0f; normal = -d; return true; }
            bool hit = false;
            // cylinder side
            var ao = o - a;
            float abd = Vector3.Dot(ab, d), abao = Vector3.Dot(ab, ao);
            float A = len2 - abd * abd, B = len2 * Vector3.Dot(ao, d) - abao * abd, C = len2 * ao.sqrMagnitude - abao * abao - r * r * len2;
            if (A > 1e-8f)
            {
                float disc = B * B - A * C;
                if (disc >= 0f)
                {
                    float tc = (-B - Mathf.Sqrt(disc)) / A, y = abao + tc * abd;
                    if (tc >= 0f && y > 0f && y < len2) { t = tc; var p = o + d * tc; normal = (p - (a + ab * (y / len2))).normalized; hit = true; }
                }
            }
            foreach (var end in new[] { a, b })
                if (RaySphere(o, d, end, r, out var ts) && ts < t) { t = ts; normal = (o + d * ts - end).normalized; hit = true; }
            return hit;
        }

        internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a; float len2 = ab.sqrMagnitude;
            return len2 < 1e-8f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds LocalBox() => new Bounds(center, size);

        internal override bool Cast(Vector3 origin, Vector3 dir, float radius, float maxDistance, out float distance, out Vector3 normal)
            => BoxCast(transform, center, size, origin, dir, radius, maxDistance, out distance, out normal);

        /// <summary>Slab test in the box's space; a sphere cast grows the box by the radius (corners included).</summary>
        internal static bool BoxCast(Transform tr, Vector3 center, Vector3 size, Vector3 origin, Vector3 dir, float radius, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.up;
            var m = tr.worldToLocalMatrix;
            var s = tr.lossyScale;
            // Each face moves out by the radius, which makes a bigger box with square edges and
            // corners, so a sphere cast passing near an edge or corner can hit sooner and farther
            // out than Unity's exact sphere sweep.
            var grow = new Vector3(radius / Mathf.Max(Mathf.Abs(s.x), 1e-6f), radius / Mathf.Max(Mathf.Abs(s.y), 1e-6f), radius / Mathf.Max(Mathf.Abs(s.z), 1e-6f));
            Vector3 o3 = m.MultiplyPoint3x4(origin), d3 = m.MultiplyVector(dir);
            Vector3 min3 = center - size * 0.5f - grow, max3 = center + size * 0.5f + grow;
            float[] lo = { o3.x, o3.y, o3.z }, ld = { d3.x, d3.y, d3.z }, min = { min3.x, min3.y, min3.z }, max = { max3.x, max3.y, max3.z };
            float tmin = 0f, tmax = float.MaxValue; int axis = -1; float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(ld[i]) < 1e-9f) { if (lo[i] < min[i] || lo[i] > max[i]) return false; continue; }
                float t1 = (min[i] - lo[i]) / ld[i], t2 = (max[i] - lo[i]) / ld[i], sg = -1f;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; sg = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = sg; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            var localHit = o3 + d3 * tmin;
            var worldHit = tr.localToWorldMatrix.MultiplyPoint3x4(localHit);
            distance = (worldHit - origin).magnitude;
            if (distance > maxDistance) return false;
            var ln = axis == 0 ? new Vector3(sign, 0f, 0f) : axis == 1 ? new Vector3(0f, sign, 0f) : new Vector3(0f, 0f, sign);
            normal = axis >= 0 ? tr.TransformDirection(ln).normalized : -dir;
            return true;
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            var l = transform.InverseTransformPoint(position);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            return transform.TransformPoint(new Vector3(Mathf.Clamp(l.x, min.x, max.x), Mathf.Clamp(l.y, min.y, max.y), Mathf.Clamp(l.z, min.z, max.z)));
        }
    }

    /// <summary>Unity's default sphere: centred on its object, radius 0.5.</summary>
    public class SphereCollider : Collider
    {
        internal Vector3 WorldCenter => transform.position;
        /// <summary>
        /// Radius and centre are fixed at 0.5 and the object's origin, and the radius scales by the
        /// largest absolute axis of lossyScale; Unity's SphereCollider has settable radius and
        /// center.
        /// </summary>
        internal float WorldRadius => 0.5f * MaxScale;
        internal override Bounds LocalBox() => new Bounds(Vector3.zero, Vector3.one);
        internal override bool Cast(Vector3 origin, Vector3 dir, float r, float maxDistance, out float distance, out Vector3 normal)
        {
            normal = -dir;
            if (!RaySphere(origin, dir, WorldCenter, WorldRadius + r, out distance) || distance > maxDistance) return false;
            if (distance > 0f) normal = (origin + dir * distance - WorldCenter).normalized;
            return true;
        }
        public override Vector3 ClosestPoint(Vector3 position)
        {
            var c = WorldCenter; var d = position - c;
            return d.magnitude <= WorldRadius ? position : c + d.normalized * WorldRadius;
        }
    }

    /// <summary>Unity's default capsule: centred on its object, radius 0.5, height 2, along Y.</summary>
    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// Radius 0.5, height 2 and the Y axis are fixed here; Unity's CapsuleCollider lets center,
        /// radius, height and direction be set.
        /// </summary>
        internal override Bounds LocalBox() => Capsule.LocalBox(Vector3.zero, 0.5f, 2f);
        internal override bool Cast(Vector3 origin, Vector3 dir, float r, float maxDistance, out float distance, out Vector3 normal)
            => Capsule.Cast(this, Vector3.zero, 0.5f, 2f, origin, dir, r, maxDistance, out distance, out normal);
        public override Vector3 ClosestPoint(Vector3 position) => Capsule.ClosestPoint(this, Vector3.zero, 0.5f, 2f, position);
    }

    /// <summary>Capsule shape tests shared by CapsuleCollider and CharacterController (a capsule standing on Y).</summary>
    internal static class Capsule
    {
        internal static Bounds LocalBox(Vector3 center, float radius, float height)
        {
            float d = radius * 2f, h = Mathf.Max(height, d);
            return new Bounds(center, new Vector3(d, h, d));
        }
        internal static void Segment(Component c, Vector3 center, float radius, float height, out Vector3 a, out Vector3 b, out float r)
        {
            var s = c.transform.lossyScale;
            float along = Mathf.Abs(s.y);
            float across = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            r = radius * across;
            float half = Mathf.Max(0f, height * along * 0.5f - r);
            var mid = c.transform.TransformPoint(center); var ax = c.transform.TransformDirection(Vector3.up).normalized;
            a = mid - ax * half; b = mid + ax * half;
        }
        internal static bool Cast(Component c, Vector3 center, float radius, float height, Vector3 origin, Vector3 dir, float grow, float maxDistance, out float distance, out Vector3 normal)
        {
            Segment(c, center, radius, height, out var a, out var b, out var r);
            return Collider.RayCapsule(origin, dir, a, b, r + grow, out distance, out normal) && distance <= maxDistance;
        }
        internal static Vector3 ClosestPoint(Component c, Vector3 center, float radius, float height, Vector3 position)
        {
            Segment(c, center, radius, height, out var a, out var b, out var r);
            var p = Collider.ClosestOnSegment(position, a, b); var d = position - p;
            return d.magnitude <= r ? position : p + d.normalized * r;
        }
    }

    /// <summary>A body of mass 1 (Unity's default) that does not turn.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool useGravity = true;

        /// <summary>
        /// The transform moves at once; in Unity, MovePosition takes effect at the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force; break;
            }
        }

        /// <summary>Called by the frame loop each fixed step: gravity, drag, then the move (no collisions).</summary>
        void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            if (velocity != Vector3.zero) transform.position += velocity * dt;
        }
    }

    /// <summary>A capsule standing on Y; Move slides it along non-trigger colliders and finds the ground.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public float skinWidth = 0.08f;
        public bool isGrounded { get; private set; }

        internal override Bounds LocalBox() => Capsule.LocalBox(center, radius, height);
        internal override bool Cast(Vector3 origin, Vector3 dir, float r, float maxDistance, out float distance, out Vector3 normal)
            => Capsule.Cast(this, center, radius, height, origin, dir, r, maxDistance, out distance, out normal);
        public override Vector3 ClosestPoint(Vector3 position) => Capsule.ClosestPoint(this, center, radius, height, position);

        /// <summary>
        /// The horizontal part moves first, with at most two slides, and the vertical part moves
        /// after it on its own, with no step offset or slope limit; Unity's Move handles the whole
        /// motion together and climbs steps and slopes within its limits.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            var horizontal = new Vector3(motion.x, 0f, motion.z);
            // Up to the side it hits, then the rest along that side.
            for (int i = 0; i < 2 && horizontal.sqrMagnitude > 1e-8f; i++)
            {
                float len = horizontal.magnitude; var dir = horizontal / len;
                if (!Sweep(dir, len, out var d, out var side)) { transform.position += horizontal; break; }
                flags |= CollisionFlags.Sides;
                transform.position += dir * Mathf.Max(0f, d - skinWidth);
                side.y = 0f;
                horizontal = dir * (len - d);
                if (side.sqrMagnitude > 1e-8f) horizontal -= side.normalized * Vector3.Dot(horizontal, side.normalized);
            }
            if (motion.y != 0f)
            {
                float len = Mathf.Abs(motion.y); var dir = motion.y > 0f ? Vector3.up : Vector3.down;
                if (Sweep(dir, len + skinWidth, out var d, out _))
                {
                    flags |= motion.y > 0f ? CollisionFlags.Above : CollisionFlags.Below;
                    len = Mathf.Max(0f, d - skinWidth);
                }
                transform.position += dir * len;
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }

        /// <summary>Sweeps the capsule: nearest non-trigger collider (other than this object's and its children's) along dir within dist.</summary>
        bool Sweep(Vector3 dir, float dist, out float hitDistance, out Vector3 hitNormal)
        {
            hitDistance = float.MaxValue; hitNormal = Vector3.zero;
            Capsule.Segment(this, center, radius, height, out var a, out var b, out var r);
            foreach (var c in Physics.Colliders())
            {
                if (c == this || c.isTrigger || c.transform.IsChildOf(transform)) continue;
                // A contact (distance about 0) stops only a move into the collider: it stands on what it starts touching.
                foreach (var o in new[] { a, b, (a + b) * 0.5f })
                    if (c.Cast(o, dir, r, dist, out var d, out var n) && (d > 1e-4f || Vector3.Dot(o - c.ClosestPoint(o), dir) < -1e-3f) && d < hitDistance) (hitDistance, hitNormal) = (d, n);
            }
            return hitDistance <= dist;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Enabled colliders on active objects (FindObjectsOfType leaves out inactive ones).</summary>
        internal static IEnumerable<Collider> Colliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        static IEnumerable<Collider> Query(int layerMask, QueryTriggerInteraction q)
        {
            // UseGlobal always counts triggers, as Unity does under its default queriesHitTriggers
            // setting, which cannot be changed here.
            bool triggers = q != QueryTriggerInteraction.Ignore;
            return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            // A sphere cast that starts inside a collider reports distance 0 with point set to the
            // cast origin, while Unity puts the zero vector in point for such hits.
            foreach (var c in Query(layerMask, q))
                // As in Unity, a ray (radius 0) does not hit a collider that it starts inside.
                if (c.Cast(origin, dir, radius, maxDistance, out var d, out var n) && (radius > 0f || d > 0f))
                    hits.Add(new RaycastHit { m_Collider = c, distance = d, normal = n, point = d == 0f ? origin : origin + dir * d - n * radius });
            // Sorting makes SphereCastAll and RaycastNonAlloc list hits nearest first, whereas
            // Unity does not guarantee any order for them.
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // ---- Raycast ----
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var h = Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = h.Count > 0 ? h[0] : default;
            return h.Count > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), results);

        // ---- SphereCast ----
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        // ---- Overlap ----
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Query(layerMask, queryTriggerInteraction).Where(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }
    }
}
