// Stand-in for the Unity engine (not Unity's code): colliders as axis-aligned boxes (rotation ignored), trigger
// messages, raycasts, and rigidbodies that only carry velocity (no gravity, no collision response).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; private set; }
        public Vector3 direction { get; private set; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// This stub always gives the hit collider's own transform, whereas Unity gives the
        /// transform of the collider's attached Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Intersects(Bounds other)
        {
            Vector3 lo = min, hi = max, olo = other.min, ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        // World box: position + center * lossyScale, size * lossyScale.
        public Bounds bounds
        {
            // This box is worked out the same way for a disabled collider or an inactive object,
            // where Unity returns an empty box.
            get
            {
                Vector3 scale = transform.lossyScale;
                scale = new Vector3(Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z));
                return new Bounds(transform.position + Vector3.Scale(LocalCenter, scale), Vector3.Scale(LocalSize, scale));
            }
        }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
        internal bool Works { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center = Vector3.zero;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 LocalSize { get { return m_Size; } }
    }

    // A non-kinematic body on an active object moves by its velocity each frame (scaled time).
    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_IsKinematic;

        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public Vector3 velocity { get; set; }

        // Impulse: velocity += force / mass; Force: += force / mass * fixedDeltaTime; Acceleration: += force *
        // fixedDeltaTime; VelocityChange: += force. Kinematic bodies ignore forces.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Impulse:
                    velocity += force / m_Mass;
                    break;
                case ForceMode.Force:
                    velocity += force / m_Mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                default:
                    velocity += force;
                    break;
            }
        }

        internal static void Step(float deltaTime)
        {
            foreach (Component c in Runtime.components.ToArray())
            {
                Rigidbody rb = c as Rigidbody;
                if (rb != null && !rb.m_IsKinematic && !rb.destroyed && rb.gameObject.activeInHierarchy && rb.velocity != Vector3.zero)
                {
                    rb.transform.position += rb.velocity * deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// This stub only stores the settings: nothing here links the two bodies, unlike a Unity joint,
    /// which constrains their motion. connectedAnchor is also never worked out when
    /// autoConfigureConnectedAnchor is on, as Unity would do.
    /// </summary>
    public class Joint : Component
    {
        [SerializeField] private Rigidbody m_ConnectedBody;
        [SerializeField] private bool m_AutoConfigureConnectedAnchor = true;
        [SerializeField] private Vector3 m_ConnectedAnchor;

        public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }

        public bool autoConfigureConnectedAnchor
        {
            get { return m_AutoConfigureConnectedAnchor; }
            set { m_AutoConfigureConnectedAnchor = value; }
        }

        public Vector3 connectedAnchor { get { return m_ConnectedAnchor; } set { m_ConnectedAnchor = value; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Pairs touching at the last step, keyed by the two colliders' ids (lower first).
        private static readonly Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // The nearest collider box the ray enters within maxDistance, on a layer in layerMask (triggers too unless
        // Ignore); a box holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return false;
            }
            Vector3 dir = direction.normalized;
            // UseGlobal counts as Collide in this stub, whereas Unity follows
            // Physics.queriesHitTriggers for it, which is on by default.
            bool hitTriggers = queryTriggerInteraction != QueryTriggerInteraction.Ignore;
            float best = maxDistance;
            bool found = false;
            foreach (Component c in Runtime.components)
            {
                Collider col = c as Collider;
                if (col == null || !col.Works || (layerMask & (1 << col.gameObject.layer)) == 0 || (col.isTrigger && !hitTriggers))
                {
                    continue;
                }
                float distance;
                if (Enter(col.bounds, origin, dir, out distance) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { m_Collider = col, point = origin + dir * distance, distance = distance };
                }
            }
            return found;
        }

        // Slab test: the distance at which the ray enters the box, if it does ahead of the origin.
        private static bool Enter(Bounds box, Vector3 origin, Vector3 dir, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 lo = box.min, hi = box.max;
            Slab(origin.x, dir.x, lo.x, hi.x, ref near, ref far);
            Slab(origin.y, dir.y, lo.y, hi.y, ref near, ref far);
            Slab(origin.z, dir.z, lo.z, hi.z, ref near, ref far);
            distance = near;
            return near <= far && near >= 0f;
        }

        private static void Slab(float o, float d, float lo, float hi, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                if (o < lo || o > hi)
                {
                    far = float.NegativeInfinity;
                }
                return;
            }
            near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
            far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
        }

        // Pairs of working colliders, at least one a trigger, whose boxes overlap: OnTriggerEnter to both objects (and
        // their bodies' objects) when they start, OnTriggerExit when they part or one stops working.
        internal static void UpdateTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            List<Bounds> boxes = new List<Bounds>();
            foreach (Component c in Runtime.components)
            {
                Collider col = c as Collider;
                if (col != null && col.Works)
                {
                    colliders.Add(col);
                    boxes.Add(col.bounds);
                }
            }
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // This stub needs no Rigidbody on either side, while Unity sends trigger
                    // messages only when at least one of the two objects has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && boxes[i].Intersects(boxes[j]))
                    {
                        if (a.GetInstanceID() > b.GetInstanceID())
                        {
                            Collider swap = a;
                            a = b;
                            b = swap;
                        }
                        long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
                        now.Add(key);
                        if (!touching.ContainsKey(key))
                        {
                            touching[key] = new[] { a, b };
                            entered.Add(touching[key]);
                        }
                    }
                }
            }
            List<Collider[]> left = new List<Collider[]>();
            foreach (KeyValuePair<long, Collider[]> pair in touching)
            {
                if (!now.Contains(pair.Key))
                {
                    left.Add(pair.Value);
                }
            }
            foreach (Collider[] pair in left)
            {
                touching.Remove(((long)pair[0].GetInstanceID() << 32) | (uint)pair[1].GetInstanceID());
                Tell(pair[0], pair[1], "OnTriggerExit");
                Tell(pair[1], pair[0], "OnTriggerExit");
            }
            foreach (Collider[] pair in entered)
            {
                Tell(pair[0], pair[1], "OnTriggerEnter");
                Tell(pair[1], pair[0], "OnTriggerEnter");
            }
        }

        // To the components of the collider's object, and of its Rigidbody's object when that is another one;
        // disabled scripts get it too, as in Unity.
        private static void Tell(Collider to, Collider other, string message)
        {
            GameObject go = to.gameObject;
            Rigidbody rb = to.attachedRigidbody;
            foreach (GameObject target in new[] { go, rb != null && !ReferenceEquals(rb.gameObject, go) ? rb.gameObject : null })
            {
                if (target == null || !target.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in target.components.ToArray())
                {
                    if (c.awoken && !c.destroyed && target.activeInHierarchy)
                    {
                        Runtime.Send(c, message, other);
                    }
                }
            }
        }

        internal static void Reset() { touching.Clear(); }
    }
}
