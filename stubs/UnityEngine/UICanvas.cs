// Stand-in for Unity's UI support types in the UnityEngine namespace: Canvas, CanvasGroup, CanvasRenderer, Font, TextMesh, text enums, RectOffset, RectTransformUtility.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private bool m_PixelPerfect;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        /// <summary>
        /// sortingLayerID is a separate stored value that does not follow sortingLayerName in this
        /// stub, unlike Unity, where setting either one changes the other.
        /// </summary>
        public int sortingLayerID { get; set; }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }
        /// <summary>
        /// This does nothing in this stub, unlike Unity, which runs the pending canvas and layout
        /// updates at once; here the per-frame pass in LayoutRebuilder sizes canvases.
        /// </summary>
        public static void ForceUpdateCanvases() { }

        // Canvas has no script life cycle here (it is native in Unity), so each new one is listed for the
        // per-frame UI pass, which sizes root screen-space canvases to the screen as Unity does.
        public Canvas() { UnityEngine.UI.LayoutRebuilder.RegisterCanvas(this); }

        internal void FitScreen()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || !enabled || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas)
                return;
            UnityEngine.UI.CanvasScaler scaler = GetComponent<UnityEngine.UI.CanvasScaler>();
            float scale = scaler != null ? scaler.ComputeScaleFactor() : m_ScaleFactor;
            if (scale <= 0f) scale = 1f;
            m_ScaleFactor = scale;
            Vector2 size = new Vector2(Screen.width / scale, Screen.height / scale);
            if (rt.sizeDelta != size)
                rt.sizeDelta = size;
        }
    }

    public sealed partial class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }

    public sealed partial class CanvasRenderer : Component
    {
        private Color m_Color = new Color(1f, 1f, 1f, 1f);
        public bool cull { get; set; }
        /// <summary>
        /// Always 0 in this stub, unlike Unity, which gives the renderer's depth under its root
        /// canvas.
        /// </summary>
        public int absoluteDepth { get { return 0; } }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        /// <summary>
        /// Empty in this stub, unlike Unity, where Clear removes the renderer's geometry.
        /// </summary>
        public void Clear() { }
    }

    public partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        /// <summary>
        /// Fixed at 16 for every font in this stub, unlike Unity, which reports the font's own
        /// size.
        /// </summary>
        public int fontSize { get { return 16; } }
        /// <summary>
        /// Always true in this stub, unlike Unity, where only dynamic fonts give true.
        /// </summary>
        public bool dynamic { get { return true; } }
        public string[] fontNames { get; set; }
        /// <summary>
        /// The size argument is ignored, and no system font is loaded; the new Font only carries
        /// the name.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
        /// <summary>
        /// Always empty in this stub, unlike Unity, which lists the fonts installed on the system.
        /// </summary>
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
        /// <summary>
        /// Empty in this stub, unlike Unity, which renders the requested characters into the font
        /// texture.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
    }

    public sealed partial class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize;
        [SerializeField] private FontStyle m_FontStyle;
        [SerializeField] private float m_OffsetZ;
        [SerializeField] private float m_CharacterSize = 1f;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private TextAnchor m_Anchor;
        [SerializeField] private TextAlignment m_Alignment;
        [SerializeField] private float m_TabSize = 4f;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public float offsetZ { get { return m_OffsetZ; } set { m_OffsetZ = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public TextAlignment alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public float tabSize { get { return m_TabSize; } set { m_TabSize = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    [Serializable]
    public partial class RectOffset
    {
        [SerializeField] private int m_Left;
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
        public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", m_Left, m_Right, m_Top, m_Bottom); }
    }

    public static partial class RectTransformUtility
    {
        /// <summary>Screen point to the rect's local plane. A null camera means a screen-space overlay canvas (world = screen pixels).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(0f, 0f);
            if (rect == null)
                return false;
            Vector3 world;
            if (cam == null)
                world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            else
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.WorldToScreenPoint(rect.position).z));
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            Vector2 local;
            bool ok = ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local);
            worldPoint = ok ? rect.TransformPoint(new Vector3(local.x, local.y, 0f)) : new Vector3(0f, 0f, 0f);
            return ok;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
                return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 p = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
                return false;
            return rect.rect.Contains(local);
        }
    }
}
