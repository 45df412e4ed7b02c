// Stand-in for the Unity engine: plain physics. Axis-aligned box colliders (rotation ignored),
// trigger enter between boxes that start to overlap, raycasts, and rigidbodies moved by velocity,
// gravity and forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
    }

    [Serializable]
    public struct Bounds
    {
        [SerializeField] Vector3 m_Center, m_Extents;
        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }
        public Vector3 min => m_Center - m_Extents;
        public Vector3 max => m_Center + m_Extents;
        public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
    }

    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get => m_Origin; }
        public Vector3 direction { get => m_Direction; }
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }

    public struct RaycastHit { }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var rb = t.gameObject.GetComponent<Rigidbody>(); if (rb != null) return rb; } return null; }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        // World box: position + center and size scaled by the lossy scale; rotation is ignored.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, size = Vector3.Scale(m_Size, s);
                return new Bounds(transform.position + Vector3.Scale(m_Center, s), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        Vector3 pendingAcceleration;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        /// <summary>
        /// Read-only and fixed at 7 in this stub; Unity uses 7 as the default but also lets it be
        /// set.
        /// </summary>
        public float maxAngularVelocity { get; } = 7f;
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }

        // Force / Acceleration act over the next physics step; Impulse / VelocityChange at once.
        // Force and Impulse are divided by the mass.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m_Mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        // Torque only as an impulse, the one mode the scripts use (the mass stands in for the inertia).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode != ForceMode.Impulse) throw new NotSupportedException($"AddTorque with ForceMode.{mode}");
            if (m_IsKinematic) return;
            angularVelocity = ClampSpin(angularVelocity + torque / m_Mass);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);

        Vector3 ClampSpin(Vector3 w) => w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;

        internal void Integrate(float dt)
        {
            if (dt <= 0f) return;   // paused: forces wait for the next step
            Vector3 acc = pendingAcceleration;
            pendingAcceleration = Vector3.zero;
            if (m_IsKinematic) return;
            Vector3 v = velocity + acc * dt + (m_UseGravity ? Physics.gravity * dt : Vector3.zero);
            velocity = v;
            Vector3 w = ClampSpin(angularVelocity * Math.Max(0f, 1f - m_AngularDrag * dt));
            angularVelocity = w;
            transform.position += v * dt;
            if (w.sqrMagnitude > 0f)
                transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly Dictionary<(int, int), (Collider, Collider)> overlapping = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void Clear()
        {
            overlapping.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static List<Collider> ActiveColliders()
        {
            var list = new List<Collider>();
            foreach (Component c in Engine.components)
                if (c is Collider col && col.engineLive && col.enabled)
                    list.Add(col);
            return list;
        }

        static bool Overlap(Bounds a, Bounds b)
            => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        // One physics step: bodies move, then every pair of boxes that starts to overlap gets
        // OnTriggerEnter (both sides).
        internal static void Simulate(float dt)
        {
            foreach (Component c in Engine.components)
                if (c is Rigidbody rb && rb.engineLive)
                    rb.Integrate(dt);

            List<Collider> cols = ActiveColliders();
            var bounds = cols.ConvertAll(c => c.bounds);
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            // Unlike Unity, no trigger flag or Rigidbody is needed here: any two enabled boxes
            // that begin to overlap get OnTriggerEnter, and OnTriggerStay or OnTriggerExit are
            // never sent.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // An object and its own parts (or what it carries) do not trigger each other.
                    if (!Overlap(bounds[i], bounds[j]) || a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
                    Rigidbody ra = a.attachedRigidbody;
                    if (ra != null && ra == b.attachedRigidbody) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now[key] = (a, b);
                    if (!overlapping.ContainsKey(key)) entered.Add((a, b));
                }
            overlapping.Clear();
            foreach (var pair in now) overlapping[pair.Key] = pair.Value;
            foreach (var (a, b) in entered) { Notify(a, b); Notify(b, a); }
        }

        // To the collider's object and to its rigidbody's object; disabled scripts get it too, as Unity.
        static void Notify(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed) return;
            Engine.SendToObject(self.gameObject, "OnTriggerEnter", new object[] { other });
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Engine.SendToObject(rb.gameObject, "OnTriggerEnter", new object[] { other });
        }

        // Nearest box on the mask's layers; a box the ray starts inside is not hit (as PhysX).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // hitInfo is always left empty in this stub, while Unity fills in the hit's point,
            // normal, distance and collider.
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (Collider c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (SlabTest(ray, c.bounds, out float dist) && dist <= best)
                {
                    best = dist;
                    hit = true;
                }
            }
            return hit;
        }

        static bool SlabTest(Ray ray, Bounds b, out float distance)
        {
            distance = 0f;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (tNear < 0f) return false;
            distance = tNear;
            return true;
        }
    }
}
