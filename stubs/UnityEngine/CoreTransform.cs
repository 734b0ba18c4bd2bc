// Stand-in for Unity's Transform and RectTransform: hierarchy, sibling order, local/world position, rotation and scale; placeholder children on demand.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        Vector3 eulerHint;
        bool hasEulerHint;

        public bool hasChanged { get; set; }

        // --- local ---
        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; hasEulerHint = false; hasChanged = true; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles
        {
            get { return hasEulerHint ? eulerHint : m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); eulerHint = value; hasEulerHint = true; hasChanged = true; }
        }

        // --- world ---
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles
        {
            get { return m_parent == null ? localEulerAngles : rotation.eulerAngles; }
            set { if (m_parent == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
        }
        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
        public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position = position + (relativeTo == null ? translation : relativeTo.TransformDirection(translation));
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.x != 0f || d.y != 0f || d.z != 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // --- hierarchy ---
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.destroyed) p = null;
            if (ReferenceEquals(p, m_parent)) return;
            for (Transform a = p; a != null; a = a.m_parent)
                if (ReferenceEquals(a, this)) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            GameObject go = m_go;
            bool was = go.IsLive;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if (m_parent != null) m_parent.children.Remove(this);
            else EngineHost.rootOrder.Remove(go);
            m_parent = p;
            if (p != null) p.children.Add(this);
            else EngineHost.rootOrder.Add(go);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (p != null && p.m_go.inScene && !go.inScene) EngineHost.EnterScene(go);
            bool now = go.IsLive;
            if (!was && now) EngineHost.Activate(go);
            else if (was && !now) EngineHost.Deactivate(go);
            hasChanged = true;
        }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return children.Count; } }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_parent) if (ReferenceEquals(t, p)) return true;
            return false;
        }

        public Transform GetChild(int index)
        {
            // On a placeholder, an index past the end makes children named Child plus their index
            // until that index exists, where Unity throws. For example, with one child,
            // GetChild(3) adds Child1, Child2 and Child3 and returns Child3. A negative index
            // still throws.
            if (index >= children.Count && index >= 0 && m_go.isPlaceholder)
                while (children.Count <= index) Placeholders.NewChild(m_go, "Child" + children.Count);
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        // Path lookup ("a/b/c") among children, inactive ones included; a placeholder makes missing children.
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string seg in n.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.m_go.m_name == seg) { next = c; break; }
                // Unity's Find returns null for a name that is not there. A placeholder that is
                // not destroyed grows the missing segment instead, so the lookup never fails at or
                // below one.
                if (next == null && t.m_go.isPlaceholder && !t.destroyed) next = Placeholders.NewChild(t.m_go, seg).transform;
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
        internal Transform FindStrict(string n)
        {
            Transform t = this;
            foreach (string seg in n.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.m_go.m_name == seg) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        List<Transform> Siblings() { return m_parent != null ? m_parent.children : null; }
        public int GetSiblingIndex()
        {
            if (m_parent != null) return m_parent.children.IndexOf(this);
            int i = 0;
            foreach (GameObject g in EngineHost.Roots()) { if (ReferenceEquals(g, m_go)) return i; i++; }
            return 0;
        }
        public void SetSiblingIndex(int index)
        {
            if (m_parent != null)
            {
                List<Transform> s = m_parent.children;
                s.Remove(this);
                s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
            }
            else
            {
                List<GameObject> roots = new List<GameObject>(EngineHost.Roots());
                roots.Remove(m_go);
                EngineHost.rootOrder.Remove(m_go);
                index = Math.Max(0, Math.Min(index, roots.Count));
                int at = index < roots.Count ? EngineHost.rootOrder.IndexOf(roots[index]) : EngineHost.rootOrder.Count;
                EngineHost.rootOrder.Insert(at < 0 ? EngineHost.rootOrder.Count : at, m_go);
            }
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public partial class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        // anchoredPosition is kept as localPosition.xy (no layout runs).
        public Vector2 anchoredPosition
        {
            // In Unity this is the pivot's offset from the anchor reference point, so it matches
            // localPosition.xy only when that point sits at the parent's pivot.
            get { return new Vector2(m_localPosition.x, m_localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, m_localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return m_localPosition; } set { localPosition = value; } }

        Vector2 ParentSize()
        {
            RectTransform p = m_parent as RectTransform;
            if (p != null) return p.rect.size;
            return new Vector2(Screen.width, Screen.height);
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x;
                float h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 off = value - offsetMin;
                sizeDelta = sizeDelta - off;
                anchoredPosition = anchoredPosition + Vector2.Scale(off, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 off = value - offsetMax;
                sizeDelta = sizeDelta + off;
                anchoredPosition = anchoredPosition + Vector2.Scale(off, pivot);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            Vector2 s = sizeDelta;
            if (axis == Axis.Horizontal) s.x = size - (anchorMax.x - anchorMin.x) * ps.x;
            else s.y = size - (anchorMax.y - anchorMin.y) * ps.y;
            sizeDelta = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool horizontal = edge == Edge.Left || edge == Edge.Right;
            bool fromMax = edge == Edge.Top || edge == Edge.Right;
            float a = fromMax ? 1f : 0f;
            Vector2 amin = anchorMin, amax = anchorMax, s = sizeDelta, ap = anchoredPosition;
            if (horizontal) { amin.x = a; amax.x = a; s.x = size; ap.x = fromMax ? -inset - size * (1f - pivot.x) : inset + size * pivot.x; }
            else { amin.y = a; amax.y = a; s.y = size; ap.y = fromMax ? -inset - size * (1f - pivot.y) : inset + size * pivot.y; }
            anchorMin = amin; anchorMax = amax; sizeDelta = s; anchoredPosition = ap;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>
        /// Empty, since no layout runs here. In Unity this recomputes the rect transform's layout
        /// data.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
