// Stand-in for Unity's Renderer family, MeshFilter, Camera (pinhole math on the Screen size), RenderSettings, QualitySettings, Light, Gizmos and Handheld: plain data, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        [SerializeField] Material[] m_MoreMaterials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        bool materialIsInstance;
        bool moreAreInstances;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// True whenever the renderer is enabled and its object is active in the hierarchy, whereas
        /// in Unity isVisible reports whether any camera, including the scene view, currently sees
        /// the renderer.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        /// <summary>
        /// Kept apart from sortingLayerName in this stub, so setting one never changes the other,
        /// unlike Unity, where the ID and the name refer to the same sorting layer.
        /// </summary>
        public int sortingLayerID { get; set; }
        public bool receiveShadows { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; materialIsInstance = false; }
        }

        public Material[] sharedMaterials
        {
            get
            {
                if (m_SharedMaterial == null && m_MoreMaterials.Length == 0) return new Material[0];
                Material[] all = new Material[1 + m_MoreMaterials.Length];
                all[0] = m_SharedMaterial;
                Array.Copy(m_MoreMaterials, 0, all, 1, m_MoreMaterials.Length);
                return all;
            }
            set
            {
                materialIsInstance = false;
                moreAreInstances = false;
                if (value == null || value.Length == 0)
                {
                    m_SharedMaterial = null;
                    m_MoreMaterials = new Material[0];
                    return;
                }
                m_SharedMaterial = value[0];
                m_MoreMaterials = new Material[value.Length - 1];
                Array.Copy(value, 1, m_MoreMaterials, 0, m_MoreMaterials.Length);
            }
        }

        // The renderer's own copy of its first material, made on first use as Unity does.
        public Material material
        {
            get
            {
                if (m_SharedMaterial == null) return null;
                if (!materialIsInstance)
                {
                    Material copy = new Material(m_SharedMaterial);
                    copy.name = m_SharedMaterial.name + " (Instance)";
                    m_SharedMaterial = copy;
                    materialIsInstance = true;
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                materialIsInstance = true;
            }
        }

        public Material[] materials
        {
            get
            {
                Material first = material;
                if (!moreAreInstances)
                {
                    for (int i = 0; i < m_MoreMaterials.Length; i++)
                    {
                        if (m_MoreMaterials[i] == null) continue;
                        Material copy = new Material(m_MoreMaterials[i]);
                        copy.name = m_MoreMaterials[i].name + " (Instance)";
                        m_MoreMaterials[i] = copy;
                    }
                    moreAreInstances = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; materialIsInstance = true; moreAreInstances = true; }
        }

        // Bounds of the mesh (or a unit cube when there is none) in local space.
        internal virtual Bounds LocalBounds()
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null && mf.sharedMesh.vertexCount > 0) return mf.sharedMesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }

        public Bounds bounds
        {
            get { return Physics.WorldBounds(transform, LocalBounds()); }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }

        internal override Bounds LocalBounds()
        {
            if (m_Mesh != null && m_Mesh.vertexCount > 0) return m_Mesh.bounds;
            return new Bounds(Vector3.zero, Vector3.one);
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] bool m_FlipY;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
        /// <summary>
        /// The setter discards its value, so the getter always reports the sprite's own bounds size
        /// (zero without a sprite), while in Unity the size can be set and is used in sliced and
        /// tiled draw modes.
        /// </summary>
        public Vector2 size
        {
            get { return m_Sprite == null ? Vector2.zero : (Vector2)m_Sprite.bounds.size; }
            set { }
        }

        internal override Bounds LocalBounds()
        {
            return m_Sprite == null ? new Bounds() : m_Sprite.bounds;
        }
    }

    public partial class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] Color m_EndColor = Color.white;
        [SerializeField] bool m_UseWorldSpace = true;
        [SerializeField] bool m_Loop;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) return;
            m_Positions[index] = position;
        }
        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) return Vector3.zero;
            return m_Positions[index];
        }
        public void SetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(positions, m_Positions, n);
        }
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public float widthMultiplier { get; set; } = 1f;
        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
        public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
    }

    public partial class TrailRenderer : Renderer
    {
        [SerializeField] float m_Time = 5f;
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool emitting { get; set; } = true;
        public bool autodestruct { get; set; }
        /// <summary>
        /// Does nothing; the stub keeps no trail points, whereas Unity's Clear removes every point
        /// the trail has laid down.
        /// </summary>
        public void Clear() { }
    }

    public partial class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        bool meshIsInstance;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; meshIsInstance = false; } }
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    meshIsInstance = true;
                }
                else if (!meshIsInstance)
                {
                    // The instance copies only vertices, triangles, uv, normals, colors and
                    // bounds, so other mesh data such as further UV sets, tangents or submeshes is
                    // absent from it, unlike Unity, which duplicates the whole mesh.
                    Mesh copy = new Mesh();
                    copy.name = m_Mesh.name + " Instance";
                    copy.vertices = m_Mesh.vertices;
                    copy.triangles = m_Mesh.triangles;
                    copy.uv = m_Mesh.uv;
                    copy.normals = m_Mesh.normals;
                    copy.colors = m_Mesh.colors;
                    copy.bounds = m_Mesh.bounds;
                    m_Mesh = copy;
                    meshIsInstance = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; meshIsInstance = true; }
        }
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_Depth;
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        float aspectOverride = -1f;

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set { m_Rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect
        {
            get
            {
                if (aspectOverride > 0f) return aspectOverride;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { aspectOverride = value; }
        }
        public void ResetAspect() { aspectOverride = -1f; }

        /// <summary>
        /// Always null in this stub, whereas Unity returns the camera that is rendering at that
        /// moment (and null only outside rendering).
        /// </summary>
        public static Camera current { get { return null; } }

        // The first enabled camera tagged "MainCamera" in the scene.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c != null && c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c != null && c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public void Render() { }

        // camera space: x right, y up, z forward (Unity's view direction)
        Vector3 ToCameraSpace(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromCameraSpace(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        float HalfHeightAt(float z)
        {
            return m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(m_FieldOfView * Mathf.Deg2Rad * 0.5f);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCameraSpace(position);
            float h = HalfHeightAt(c.z);
            if (Math.Abs(h) < 1e-12f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / (2f * h * aspect), 0.5f + c.y / (2f * h), c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeightAt(position.z);
            Vector3 c = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return FromCameraSpace(c);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            if (m_Orthographic) return new Ray(origin, transform.rotation * Vector3.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane + 1f));
            return new Ray(origin, far - origin);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public static partial class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientSkyColor { get { return ambientLight; } set { ambientLight = value; } }
        public static float ambientIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    public static partial class QualitySettings
    {
        static int level = 2;
        /// <summary>
        /// A fixed list of six names, so IncreaseLevel stops at 5. In Unity, the names and the
        /// count come from the project's quality settings.
        /// </summary>
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static void IncreaseLevel() { level = Math.Min(level + 1, 5); }
        public static void DecreaseLevel() { level = Math.Max(level - 1, 0); }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 1;
        public static float shadowDistance { get; set; } = 40f;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 1f;
    }

    public partial class Light : Behaviour
    {
        [SerializeField] LightType m_Type = LightType.Point;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] float m_Range = 10f;
        [SerializeField] float m_SpotAngle = 30f;
        [SerializeField] LightShadows m_Shadows;

        public LightType type { get { return m_Type; } set { m_Type = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
        public float range { get { return m_Range; } set { m_Range = value; } }
        public float spotAngle { get { return m_SpotAngle; } set { m_SpotAngle = value; } }
        public LightShadows shadows { get { return m_Shadows; } set { m_Shadows = value; } }
        public int cullingMask { get; set; } = -1;
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public partial class Handheld
    {
        public static void Vibrate() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }
}
