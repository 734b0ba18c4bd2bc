// Stand-in for Unity's UnityEngine.UI layout: LayoutElement, layout groups, ContentSizeFitter, CanvasScaler, GraphicRaycaster, LayoutRebuilder. Groups place their children once a frame (before LateUpdate).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class LayoutElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { if (m_Padding == null) m_Padding = new RectOffset(); return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform rt = transform.GetChild(i) as RectTransform;
                    if (rt == null || !rt.gameObject.activeInHierarchy)
                        continue;
                    LayoutElement le = rt.GetComponent<LayoutElement>();
                    if (le != null && le.enabled && le.ignoreLayout)
                        continue;
                    list.Add(rt);
                }
                return list;
            }
        }

        /// <summary>Preferred size of a child: its enabled LayoutElement's preferred size, else its current rect size.</summary>
        protected static Vector2 ChildSize(RectTransform child)
        {
            // Unlike Unity's layout, this ignores min and flexible sizes, layoutPriority and other
            // ILayoutElement components on the child such as Text or Image.
            Vector2 size = child.rect.size;
            LayoutElement le = child.GetComponent<LayoutElement>();
            if (le != null && le.enabled)
            {
                if (le.preferredWidth >= 0f) size.x = le.preferredWidth;
                if (le.preferredHeight >= 0f) size.y = le.preferredHeight;
            }
            return size;
        }

        /// <summary>Anchors the child at the parent's top left (as Unity's layout does), sizes it, and puts its top left corner at (x, -y) from the parent rect's top left.</summary>
        protected static void Place(RectTransform child, float x, float y, Vector2 size, Rect parentRect)
        {
            Vector2 topLeft = new Vector2(0f, 1f);
            child.anchorMin = topLeft;
            child.anchorMax = topLeft;
            child.sizeDelta = size;
            Vector2 pivot = child.pivot;
            child.localPosition = new Vector3(parentRect.xMin + x + size.x * pivot.x, parentRect.yMax - y - size.y * (1f - pivot.y), child.localPosition.z);
        }

        public virtual float preferredWidth { get { return 0f; } }
        public virtual float preferredHeight { get { return 0f; } }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        private void OnEnable() { LayoutRebuilder.Register(this); }
        private void OnDisable() { LayoutRebuilder.Unregister(this); }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

        /// <summary>Stacks the children along one axis (0 horizontal, 1 vertical) from the top left, spacing between them.</summary>
        protected void Lay(int axis)
        {
            RectTransform self = rectTransform;
            if (self == null)
                return;
            Vector2 inner = new Vector2(self.rect.width - padding.horizontal, self.rect.height - padding.vertical);
            // childAlignment is not applied here, and spare space along the stacking axis is not
            // shared out to force-expanded or flexible children as in Unity; each child keeps the
            // size from ChildSize, and only the cross axis is stretched.
            float pos = axis == 0 ? padding.left : padding.top;
            foreach (RectTransform child in rectChildren)
            {
                Vector2 size = ChildSize(child);
                if (axis == 1 && m_ChildForceExpandWidth && m_ChildControlWidth) size.x = inner.x;
                if (axis == 0 && m_ChildForceExpandHeight && m_ChildControlHeight) size.y = inner.y;
                if (axis == 1)
                    Place(child, padding.left, pos, size, self.rect);
                else
                    Place(child, pos, padding.top, size, self.rect);
                pos += (axis == 0 ? size.x : size.y) + m_Spacing;
            }
        }

        protected float Total(int axis)
        {
            List<RectTransform> children = rectChildren;
            float sum = 0f;
            foreach (RectTransform child in children)
            {
                Vector2 s = ChildSize(child);
                sum += axis == 0 ? s.x : s.y;
            }
            if (children.Count > 1)
                sum += m_Spacing * (children.Count - 1);
            return sum;
        }

        protected float Cross(int axis)
        {
            float max = 0f;
            foreach (RectTransform child in rectChildren)
            {
                Vector2 s = ChildSize(child);
                max = Math.Max(max, axis == 0 ? s.y : s.x);
            }
            return max;
        }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() { Lay(0); }
        public override float preferredWidth { get { return padding.horizontal + Total(0); } }
        public override float preferredHeight { get { return padding.vertical + Cross(0); } }
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutVertical() { Lay(1); }
        public override float preferredWidth { get { return padding.horizontal + Cross(1); } }
        public override float preferredHeight { get { return padding.vertical + Total(1); } }
    }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [SerializeField] protected Corner m_StartCorner;
        [SerializeField] protected Axis m_StartAxis;
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing;
        [SerializeField] protected Constraint m_Constraint;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
        public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }

        int Columns(int count)
        {
            if (m_Constraint == Constraint.FixedColumnCount)
                return Math.Max(1, m_ConstraintCount);
            if (m_Constraint == Constraint.FixedRowCount)
                return Math.Max(1, (count + m_ConstraintCount - 1) / Math.Max(1, m_ConstraintCount));
            RectTransform self = rectTransform;
            float width = self != null ? self.rect.width - padding.horizontal : 0f;
            return Math.Max(1, (int)Math.Floor((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
        }

        public override void SetLayoutVertical()
        {
            RectTransform self = rectTransform;
            if (self == null)
                return;
            List<RectTransform> children = rectChildren;
            int cols = Columns(children.Count);
            for (int i = 0; i < children.Count; i++)
            {
                // startCorner and startAxis are ignored in this stub: cells always fill row by row
                // from the upper left, unlike Unity, which honours both, and childAlignment is not
                // applied either.
                int c = i % cols, r = i / cols;
                Place(children[i], padding.left + c * (m_CellSize.x + m_Spacing.x), padding.top + r * (m_CellSize.y + m_Spacing.y), m_CellSize, self.rect);
            }
        }

        public override float preferredWidth
        {
            get { int n = rectChildren.Count; int cols = Math.Min(Columns(n), Math.Max(1, n)); return padding.horizontal + cols * m_CellSize.x + Math.Max(0, cols - 1) * m_Spacing.x; }
        }

        public override float preferredHeight
        {
            get { int n = rectChildren.Count; int cols = Columns(n); int rows = (n + cols - 1) / cols; return padding.vertical + rows * m_CellSize.y + Math.Max(0, rows - 1) * m_Spacing.y; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit;
        [SerializeField] protected FitMode m_VerticalFit;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

        /// <summary>Sizes the rect to the preferred size of the layout group or text/image on the same object.</summary>
        public void SetLayout()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || (m_HorizontalFit == FitMode.Unconstrained && m_VerticalFit == FitMode.Unconstrained))
                return;
            float w = 0f, h = 0f;
            LayoutGroup group = GetComponent<LayoutGroup>();
            if (group != null)
            {
                w = group.preferredWidth;
                h = group.preferredHeight;
            }
            else
            {
                foreach (Component c in GetComponents<Component>())
                {
                    ILayoutElement le = c as ILayoutElement;
                    if (le == null) continue;
                    w = Math.Max(w, le.preferredWidth);
                    h = Math.Max(h, le.preferredHeight);
                }
            }
            Vector2 size = rt.sizeDelta;
            // MinSize sets the axis to 0 in this stub, unlike Unity, which uses the minimum layout
            // size.
            if (m_HorizontalFit != FitMode.Unconstrained) size.x = m_HorizontalFit == FitMode.PreferredSize ? w : 0f;
            if (m_VerticalFit != FitMode.Unconstrained) size.y = m_VerticalFit == FitMode.PreferredSize ? h : 0f;
            if (size.x != rt.sizeDelta.x || size.y != rt.sizeDelta.y)
                rt.sizeDelta = size;
        }

        public virtual void SetLayoutHorizontal() { SetLayout(); }
        public virtual void SetLayoutVertical() { SetLayout(); }

        private void OnEnable() { LayoutRebuilder.Register(this); }
        private void OnDisable() { LayoutRebuilder.Unregister(this); }
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    /// <summary>Runs the layout of the enabled layout groups and size fitters (and sizes root canvases to the screen): once a frame from EngineHost.OnFrame, or at once for one rect.</summary>
    public partial class LayoutRebuilder
    {
        private static readonly List<UIBehaviour> s_Active = new List<UIBehaviour>();

        internal static void Register(UIBehaviour b)
        {
            if (!s_Active.Contains(b))
                s_Active.Add(b);
            // Re-subscribing each time keeps the hook after an EngineHost.Reset that drops handlers.
            EngineHost.OnFrame -= RunAll;
            EngineHost.OnFrame += RunAll;
        }

        internal static void Unregister(UIBehaviour b) { s_Active.Remove(b); }

        private static readonly List<Canvas> s_Canvases = new List<Canvas>();

        internal static void RegisterCanvas(Canvas c)
        {
            s_Canvases.Add(c);
            EngineHost.OnFrame -= RunAll;
            EngineHost.OnFrame += RunAll;
        }

        static void Layout(UIBehaviour b)
        {
            try
            {
                ContentSizeFitter fitter = b as ContentSizeFitter;
                if (fitter != null) { fitter.SetLayout(); return; }
                LayoutGroup group = b as LayoutGroup;
                if (group != null) { group.SetLayoutHorizontal(); group.SetLayoutVertical(); }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void RunAll()
        {
            s_Canvases.RemoveAll(c => c == null);
            foreach (Canvas c in s_Canvases.ToArray())
            {
                try { c.FitScreen(); } catch (Exception e) { Debug.LogException(e); }
            }
            s_Active.RemoveAll(b => b == null);
            UIBehaviour[] all = s_Active.ToArray();
            // Sizes first (fitters), then placement (groups), as Unity's layout pass does.
            foreach (UIBehaviour b in all)
                if (b is ContentSizeFitter && b.isActiveAndEnabled) Layout(b);
            foreach (UIBehaviour b in all)
                if (b is LayoutGroup && b.isActiveAndEnabled) Layout(b);
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
                return;
            List<UIBehaviour> list = new List<UIBehaviour>();
            list.AddRange(layoutRoot.GetComponentsInChildren<ContentSizeFitter>());
            list.AddRange(layoutRoot.GetComponentsInChildren<LayoutGroup>());
            list.Reverse();
            foreach (UIBehaviour b in list)
                if (b is ContentSizeFitter) Layout(b);
            foreach (UIBehaviour b in list)
                if (b is LayoutGroup) Layout(b);
        }

        /// <summary>
        /// Empty in this stub, unlike Unity, which queues the rect for rebuild; here RunAll lays
        /// out every registered group and fitter each frame anyway.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    [RequireComponent(typeof(Canvas))]
    public partial class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

        [SerializeField] protected ScaleMode m_UiScaleMode;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] protected float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Math.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

        /// <summary>The canvas scale Unity would use for the current Screen size.</summary>
        internal float ComputeScaleFactor()
        {
            // ConstantPhysicalSize falls back to the plain scaleFactor in this stub, unlike Unity,
            // which derives the scale from the screen's DPI.
            if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize)
                return m_ScaleFactor;
            float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.Expand: return Math.Min(w, h);
                case ScreenMatchMode.Shrink: return Math.Max(w, h);
                default:
                    double lw = Math.Log(w, 2), lh = Math.Log(h, 2);
                    return (float)Math.Pow(2, lw + (lh - lw) * m_MatchWidthOrHeight);
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        [SerializeField] private BlockingObjects m_BlockingObjects;
        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
    }
}
