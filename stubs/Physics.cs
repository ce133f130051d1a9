// Stand-in for Unity's physics (UnityEngine.Collider, MeshCollider, CharacterController,
// Rigidbody, Physics.Raycast, RaycastHit, Collision): every collider is a box (centre and size
// times the object's scale); rays find the nearest one; trigger and collision messages are sent on
// overlap. No gravity and no collision response: a body moves only by the velocity it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0 }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 HalfExtents { get { var s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }
        internal Vector3 WorldCenter => transform.TransformPoint(center);

        /// <summary>The world box that holds the rotated box, for overlap tests.</summary>
        internal (Vector3 min, Vector3 max) WorldBox()
        {
            Vector3 h = HalfExtents, c = WorldCenter, e = Vector3.zero;
            var r = transform.rotation;
            foreach (var axis in new[] { new Vector3(h.x, 0, 0), new Vector3(0, h.y, 0), new Vector3(0, 0, h.z) })
            {
                var w = r * axis;
                e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
            }
            return (c - e, c + e);
        }

        /// <summary>Distance along the ray to the box, or null; a box that holds the origin is not hit.</summary>
        internal float? Intersect(Vector3 origin, Vector3 dir)
        {
            var inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (origin - WorldCenter), d = inv * dir, h = HalfExtents;
            if (Math.Abs(o.x) <= h.x && Math.Abs(o.y) <= h.y && Math.Abs(o.z) <= h.z) return null;
            float tmin = 0, tmax = float.MaxValue;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return null; continue; }
                float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }

    public class MeshCollider : Collider { }
    public class CharacterController : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity;
        public RigidbodyConstraints constraints;
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7f;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Every mode acts as if the mass were 1, and a kinematic body still gains velocity.
            // Unity divides Force and Impulse by the body's mass and ignores forces on kinematic
            // bodies.
            velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.deltaTime;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic) return;
            var w = angularVelocity + transform.rotation * (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque : torque * Time.deltaTime);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, float.MaxValue);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            var dir = direction.normalized;
            float best = maxDistance;
            foreach (var c in Engine.Active<Collider>().Where(c => c.enabled))
            {
                var t = c.Intersect(origin, dir);
                if (t is float d && d <= best) { best = d; hit = new RaycastHit { collider = c, point = origin + dir * d }; }
            }
            return hit.collider != null;
        }

        /// <summary>One physics step: bodies move by their velocities, then overlaps send their messages.</summary>
        internal static void Simulate()
        {
            foreach (var rb in Engine.Active<Rigidbody>().Where(r => !r.isKinematic))
            {
                rb.transform.position += rb.velocity * Time.deltaTime;
                var w = rb.angularVelocity * (Time.deltaTime * 57.29578f);
                if (w.magnitude > 0) rb.transform.rotation = Quaternion.Euler(w) * rb.transform.rotation;
            }
            var colliders = Engine.Active<Collider>().Where(c => c.enabled).Select(c => (c, box: c.WorldBox())).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, ab) = colliders[i]; var (b, bb) = colliders[j];
                    if (a.gameObject == b.gameObject || !Overlap(ab, bb)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        now.Add((a, b));
                        // Only OnTriggerEnter is sent, and it needs no Rigidbody on either side.
                        // Unity requires a Rigidbody in the pair, and it also sends OnTriggerStay
                        // on each step and OnTriggerExit when the pair parts.
                        if (Engine.triggerPairs.Contains((a, b))) continue;
                        Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
                        Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        // Unity would also send OnCollisionEnter and OnCollisionExit, and only
                        // when one of the pair has a non-kinematic Rigidbody; here any two
                        // overlapping non-trigger boxes get OnCollisionStay on every step.
                        Engine.SendToObject(a.gameObject, "OnCollisionStay", new Collision { gameObject = b.gameObject });
                        Engine.SendToObject(b.gameObject, "OnCollisionStay", new Collision { gameObject = a.gameObject });
                    }
                }
            Engine.triggerPairs = now;
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
    }
}
