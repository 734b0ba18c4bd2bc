// Stand-in for Unity's Texture, Texture2D, Sprite, Material, Shader, Mesh and GUISkin: plain data, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
        ETC_RGB4 = 34, ETC2_RGBA8 = 47, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33
    }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public partial class Texture : Object
    {
        [SerializeField] protected int m_Width = 1;
        [SerializeField] protected int m_Height = 1;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
    }

    public partial class Texture2D : Texture
    {
        // A valid 1x1 transparent RGBA PNG.
        static readonly byte[] tinyPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        Color[] pixels;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            format = textureFormat;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always 1, even for a texture built with a mip chain; Unity counts the mip levels, so a
        /// 4x4 texture with a chain reports 3.
        /// </summary>
        public int mipmapCount { get { return 1; } }

        /// <summary>
        /// Builds a new 4x4 texture on every read, so two reads give two different objects; Unity
        /// returns the same shared white texture each time, and blackTexture below works the same
        /// way.
        /// </summary>
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(Color.white); return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.Fill(Color.black); return t; } }

        void Fill(Color c)
        {
            Color[] p = Pixels;
            for (int i = 0; i < p.Length; i++) p[i] = c;
        }

        Color[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != m_Width * m_Height) pixels = new Color[m_Width * m_Height];
                return pixels;
            }
        }

        // Takes the size from a PNG header when there is one; the pixels stay blank.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// Returns true for any input, even null or non-PNG data, where Unity returns false when
        /// the image cannot be decoded; a PNG header only changes the size.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                if (w > 0 && h > 0 && w <= 16384 && h <= 16384) Resize(w, h);
            }
            return true;
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            pixels = null;
            return true;
        }
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            this.format = format;
            return Resize(width, height);
        }

        /// <summary>
        /// Returns the same tiny blank PNG whatever the texture holds, and the JPG calls return
        /// those PNG bytes too; Unity encodes the texture's own pixels in the named format.
        /// </summary>
        public byte[] EncodeToPNG() { return (byte[])tinyPng.Clone(); }
        public byte[] EncodeToJPG() { return (byte[])tinyPng.Clone(); }
        public byte[] EncodeToJPG(int quality) { return (byte[])tinyPng.Clone(); }

        /// <summary>
        /// Clamps out-of-range coordinates whatever wrapMode says; Unity clamps or repeats them
        /// according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return Pixels[y * m_Width + x];
        }
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }
        /// <summary>
        /// Takes the nearest texel with no filtering, e.g. u = 0.6 on a 4-wide texture reads x = 2;
        /// Unity blends the neighbouring texels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v)
        {
            return GetPixel((int)(u * m_Width), (int)(v * m_Height));
        }
        public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors)
        {
            Color[] p = Pixels;
            Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
        }
        public Color32[] GetPixels32()
        {
            Color[] p = Pixels;
            Color32[] r = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++) r[i] = p[i];
            return r;
        }
        public void SetPixels32(Color32[] colors)
        {
            Color[] p = Pixels;
            for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
        }
    }

    public partial class Sprite : Object
    {
        [SerializeField] Texture2D m_Texture;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] float m_PixelsPerUnit = 100f;
        [SerializeField] Vector4 m_Border;

        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = pivot;
            s.m_PixelsPerUnit = pixelsPerUnit;
            s.m_Border = border;
            if (texture != null) s.name = texture.name;
            return s;
        }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) m_Texture = new Texture2D(Math.Max(1, (int)m_Rect.width), Math.Max(1, (int)m_Rect.height));
                return m_Texture;
            }
        }
        public Texture2D associatedAlphaSplitTexture { get { return null; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        // pivot in pixels, as Unity reports it
        public Vector2 pivot { get { return new Vector2(m_Pivot.x * m_Rect.width, m_Pivot.y * m_Rect.height); } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Vector4 border { get { return m_Border; } }
        public bool packed { get { return false; } }
        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - pivot) / m_PixelsPerUnit;
                return new Bounds(center, size);
            }
        }
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        public Shader() { }

        /// <summary>
        /// An unknown name gives a new empty shader, kept by name, where Unity returns null; only a
        /// null name gives null here.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (shaders)
            {
                Shader s;
                if (!shaders.TryGetValue(name, out s) || s == null)
                {
                    s = new Shader();
                    s.name = name;
                    shaders[name] = s;
                }
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                int id;
                if (!propertyIds.TryGetValue(name, out id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds[name] = id;
                }
                return id;
            }
        }

        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = 600;
        public int renderQueue { get { return 2000; } }

        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
    }

    public partial class Material : Object
    {
        [SerializeField] Shader m_Shader;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material() { }
        public Material(Shader shader) { m_Shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            m_Shader = source.m_Shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue { get; set; } = -1;
        public int passCount { get { return 1; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public string[] shaderKeywords
        {
            get { string[] k = new string[keywords.Count]; keywords.CopyTo(k); return k; }
            set { keywords.Clear(); if (value != null) foreach (string k in value) keywords.Add(k); }
        }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

        /// <summary>
        /// True for every name; Unity answers from the material's shader.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }

        T Get<T>(string key, T fallback)
        {
            object v;
            return properties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) return;
            foreach (KeyValuePair<string, object> kv in mat.properties) properties[kv.Key] = kv.Value;
            foreach (string k in mat.keywords) keywords.Add(k);
        }
    }

    public partial class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] int[] m_Triangles = new int[0];
        [SerializeField] Vector2[] m_UV = new Vector2[0];
        [SerializeField] Vector3[] m_Normals = new Vector3[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        [SerializeField] Bounds m_Bounds;

        public Mesh() { }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value ?? new int[0]; } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value ?? new Vector2[0]; } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value ?? new Vector3[0]; } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value ?? new Color[0]; } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Triangles = new int[0];
            m_UV = new Vector2[0];
            m_Normals = new Vector3[0];
            m_Colors = new Color[0];
            m_Bounds = new Bounds();
        }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }
        /// <summary>
        /// Points every normal straight up; Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
            m_Normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i < m_Normals.Length; i++) m_Normals[i] = Vector3.up;
        }
        public void MarkDynamic() { }
    }

    // Only held as a serialized field.
    public partial class GUISkin : ScriptableObject
    {
    }
}
