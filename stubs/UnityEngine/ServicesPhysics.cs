// Stand-in for Unity's Physics raycasts, colliders, RaycastHit and LayerMask: rays hit the enabled colliders of active scene objects, each a box (or sphere) placed by its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public partial struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        /// <summary>
        /// Always -1 and a zero texture coordinate here, while Unity fills both for mesh collider
        /// hits.
        /// </summary>
        public int triangleIndex { get { return -1; } }
        public Vector2 textureCoord { get { return Vector2.zero; } }
    }

    public partial struct LayerMask
    {
        static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
            layerNames[8] = "Map Raycast";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            return layerNames[layer] ?? "";
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (layerNames[i] != null && layerNames[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static bool queriesHitTriggers { get; set; } = true;
        /// <summary>
        /// Stored only, as nothing in this stub simulates bodies.
        /// </summary>
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(origin, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            if (hits.Count == 0)
            {
                hitInfo = new RaycastHit();
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
        public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray.origin, ray.direction, maxDistance); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction); }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            // Sorted nearest first here; Unity gives RaycastAll hits in no set order.
            return Cast(origin, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { return Linecast(start, end, out hitInfo, DefaultRaycastLayers); }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
        }

        // All hits along the ray, nearest first.
        internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return hits;
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            // Every collider is a box from LocalShape except SphereCollider, which is tested as a
            // true sphere.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !hitTriggers) continue;
                RaycastHit hit;
                if (c.Intersect(origin, dir, maxDistance, out hit)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            Collider p = pointerCollider;
            // The pointer collider is put first with zero distance, a zero normal and its
            // transform's position as the point, without testing the ray against its shape, so it
            // is reported even off the ray, which Unity never does.
            if (p != null && p.enabled && p.gameObject.activeInHierarchy && (layerMask & (1 << p.gameObject.layer)) != 0 && !hits.Exists(h => h.m_Collider == p))
                hits.Insert(0, new RaycastHit { m_Collider = p, m_Point = p.transform.position });
            return hits;
        }

        // World-space box around local bounds placed by the transform.
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            Bounds world = new Bounds(t.TransformPoint(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                world.Encapsulate(t.TransformPoint(c + corner));
            }
            return world;
        }

        // Ray against a box given in the transform's local space. The ray must start outside (as in Unity).
        internal static bool RayLocalBox(Transform t, Vector3 center, Vector3 size, Vector3 origin, Vector3 dir, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 scale = t.lossyScale;
            // A collider with a zero scale axis is never hit here.
            if (Math.Abs(scale.x) < 1e-8f || Math.Abs(scale.y) < 1e-8f || Math.Abs(scale.z) < 1e-8f) return false;
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 lo = inv * (origin - t.position);
            Vector3 ld = inv * dir;
            lo = new Vector3(lo.x / scale.x, lo.y / scale.y, lo.z / scale.z);
            ld = new Vector3(ld.x / scale.x, ld.y / scale.y, ld.z / scale.z);
            Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            float d;
            if (!Bounds.RaySlab(lo, ld, center - half, center + half, out d)) return false;
            if (d <= 0f || d > maxDistance) return false;
            distance = d;
            Vector3 p = lo + ld * d - center;
            Vector3 rel = new Vector3(half.x > 0f ? p.x / half.x : 0f, half.y > 0f ? p.y / half.y : 0f, half.z > 0f ? p.z / half.z : 0f);
            Vector3 n;
            if (Math.Abs(rel.x) >= Math.Abs(rel.y) && Math.Abs(rel.x) >= Math.Abs(rel.z)) n = new Vector3(Math.Sign(rel.x), 0f, 0f);
            else if (Math.Abs(rel.y) >= Math.Abs(rel.z)) n = new Vector3(0f, Math.Sign(rel.y), 0f);
            else n = new Vector3(0f, 0f, Math.Sign(rel.z));
            normal = (t.rotation * new Vector3(n.x / scale.x, n.y / scale.y, n.z / scale.z)).normalized;
            return true;
        }
    }

    public partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        /// <summary>
        /// Stored only; no contact generation reads it in this stub.
        /// </summary>
        public float contactOffset { get; set; } = 0.01f;

        // Box in local space that this collider occupies.
        internal virtual Bounds LocalShape() { return new Bounds(Vector3.zero, Vector3.one); }

        public Bounds bounds { get { return Physics.WorldBounds(transform, LocalShape()); } }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        /// <summary>
        /// Like Unity, this ignores layer mask and trigger settings, but it also ignores whether
        /// the collider is enabled.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Intersect(ray.origin, ray.direction, maxDistance, out hitInfo);
        }

        internal virtual bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Bounds shape = LocalShape();
            float d;
            Vector3 n;
            if (!Physics.RayLocalBox(transform, shape.center, shape.size, origin, dir, maxDistance, out d, out n)) return false;
            hit.m_Collider = this;
            hit.m_Distance = d;
            hit.m_Point = origin + dir * d;
            hit.m_Normal = n;
            return true;
        }
    }

    public partial class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Bounds LocalShape() { return new Bounds(m_Center, m_Size); }
    }

    public partial class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Bounds LocalShape() { return new Bounds(m_Center, Vector3.one * (2f * m_Radius)); }

        internal override bool Intersect(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(m_Center);
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir);
            float cc = Vector3.Dot(oc, oc) - r * r;
            if (cc <= 0f) return false; // starts inside
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float d = -b - (float)Math.Sqrt(disc);
            if (d <= 0f || d > maxDistance) return false;
            hit.m_Collider = this;
            hit.m_Distance = d;
            hit.m_Point = origin + dir * d;
            hit.m_Normal = (hit.m_Point - c).normalized;
            return true;
        }
    }

    public partial class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        // Treated as its enclosing box.
        internal override Bounds LocalShape()
        {
            // A ray through the box corners beyond the rounded ends still hits, and the normal is
            // a box face normal, where Unity would give the curved surface.
            Vector3 size = Vector3.one * (2f * m_Radius);
            size[Mathf.Clamp(m_Direction, 0, 2)] = Mathf.Max(m_Height, 2f * m_Radius);
            return new Bounds(m_Center, size);
        }
    }

    public partial class MeshCollider : Collider
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] bool m_Convex;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        /// <summary>
        /// Has no effect in this stub, since both convex and concave meshes are tested as the same
        /// box, while Unity tests the hull or the triangles.
        /// </summary>
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        // Treated as the mesh's bounding box (a unit cube when there is no mesh data).
        internal override Bounds LocalShape()
        {
            if (m_Mesh != null && m_Mesh.vertexCount > 0) return m_Mesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }
    }
}
