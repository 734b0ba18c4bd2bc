// Stand-in for Unity's UnityEngine.EventSystems: event data, the pointer handler interfaces, EventSystem and ExecuteEvents, plus the host's click/hover/drag hooks.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    /// <summary>Base of the UI components: a MonoBehaviour.</summary>
    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return this == null; }
    }

    public partial class BaseEventData
    {
        protected EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public void Reset() { used = false; }
        public GameObject selectedObject { get; set; }
        /// <summary>
        /// Always null in this stub, unlike Unity, which returns the event system's current input
        /// module.
        /// </summary>
        public BaseInputModule currentInputModule { get { return null; } }
    }

    public partial class BaseInputModule : UIBehaviour { }

    public partial class BaseRaycaster : UIBehaviour { }

    public partial struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        /// <summary>
        /// Checks only gameObject here, unlike Unity, which also requires module to be non-null.
        /// Results built by NewPointer have no module and still count as valid.
        /// </summary>
        public bool isValid { get { return gameObject != null; } }
        public void Clear() { this = new RaycastResult(); }
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            // useDragThreshold is left false here, unlike Unity's constructor, which sets it to
            // true.
            eligibleForClick = false;
            pointerId = -1;
            clickCount = 0;
            hovered = new List<GameObject>();
        }

        public GameObject pointerEnter { get; set; }
        public GameObject lastPress { get; private set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered;
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        /// <summary>
        /// Both event cameras are always null in this stub, unlike Unity, which takes them from the
        /// module of the matching raycast.
        /// </summary>
        public Camera enterEventCamera { get { return null; } }
        public Camera pressEventCamera { get { return null; } }

        private GameObject m_PointerPress;
        public GameObject pointerPress
        {
            get { return m_PointerPress; }
            set { if (m_PointerPress != value) { lastPress = m_PointerPress; m_PointerPress = value; } }
        }

        public bool IsPointerMoving() { return delta.sqrMagnitude > 0f; }
        public bool IsScrolling() { return scrollDelta.sqrMagnitude > 0f; }
    }

    /// <summary>Sends an event to the handler components of an object (active and enabled ones), as Unity's ExecuteEvents does.</summary>
    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, e) => h.OnInitializePotentialDrag((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);
        public static EventFunction<IDropHandler> dropHandler = (h, e) => h.OnDrop((PointerEventData)e);
        public static EventFunction<IScrollHandler> scrollHandler = (h, e) => h.OnScroll((PointerEventData)e);
        public static EventFunction<ISelectHandler> selectHandler = (h, e) => h.OnSelect(e);
        public static EventFunction<IDeselectHandler> deselectHandler = (h, e) => h.OnDeselect(e);
        public static EventFunction<ISubmitHandler> submitHandler = (h, e) => h.OnSubmit(e);

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T))
                    continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                    continue;
                list.Add((T)(object)c);
            }
            return list;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
            {
                if (CanHandleEvent<T>(t.gameObject))
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null)
                Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }

    public partial class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
            set { s_Current = value; }
        }

        private GameObject m_CurrentSelected;
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;
        /// <summary>
        /// Defaults to 5 here, unlike Unity's 10, and HostDrag never reads it.
        /// </summary>
        public int pixelDragThreshold = 5;
        public bool alreadySelecting { get; private set; }

        private void OnEnable() { if (s_Current == null) s_Current = this; }
        /// <summary>
        /// Disabling the current system leaves current null even if another EventSystem is enabled,
        /// unlike Unity, which falls back to the next enabled one.
        /// </summary>
        private void OnDisable() { if (s_Current == this) s_Current = null; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == m_CurrentSelected)
                return;
            // There is no guard against a nested call here. Unity logs an error and returns while
            // alreadySelecting is true, but this stub lets a select or deselect handler start
            // another selection.
            alreadySelecting = true;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        /// <summary>True when the host's pointer rests on a UI object (last HostClick/HostEnter/HostDrag).</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// pointerId is ignored and no input module is consulted, unlike Unity. The answer comes
        /// from the objects last hovered through HoverTo: it is true when the deepest of them has a
        /// RectTransform.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return s_Hovered.Count > 0 && s_Hovered[0] != null && s_Hovered[0].transform is RectTransform; }

        // ---- Host hooks (not Unity API): the host's stand-in for the input module's pointer dispatch ----

        private static readonly List<GameObject> s_Hovered = new List<GameObject>();

        static PointerEventData NewPointer(GameObject go, Vector2 position)
        {
            PointerEventData data = new PointerEventData(current);
            data.pointerId = -1;
            data.button = PointerEventData.InputButton.Left;
            data.position = position;
            data.pressPosition = position;
            RaycastResult hit = new RaycastResult();
            hit.gameObject = go;
            hit.screenPosition = position;
            data.pointerCurrentRaycast = hit;
            data.pointerPressRaycast = hit;
            return data;
        }

        static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        /// <summary>Moves the host's pointer onto go: exit on objects no longer under it, enter on go and each parent newly under it.</summary>
        static void HoverTo(GameObject go, PointerEventData data)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                chain.Add(t.gameObject);
            foreach (GameObject old in s_Hovered.ToArray())
            {
                if (old != null && !chain.Contains(old))
                    ExecuteEvents.Execute(old, data, ExecuteEvents.pointerExitHandler);
            }
            List<GameObject> before = new List<GameObject>(s_Hovered);
            s_Hovered.Clear();
            foreach (GameObject g in chain)
            {
                s_Hovered.Add(g);
                data.hovered.Add(g);
                if (!before.Contains(g))
                    ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
            }
            data.pointerEnter = go;
        }

        /// <summary>Host hook: a tap on go — pointer enter, down, up and click on the first handlers at go or its parents (Button.onClick, Toggle flip).</summary>
        public static void HostClick(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            PointerEventData data = NewPointer(go, ScreenPoint(go));
            HoverTo(go, data);
            if (!go.activeInHierarchy)
                return;
            data.eligibleForClick = true;
            data.clickTime = Time.unscaledTime;
            // As the input module: a press elsewhere than on the selected object deselects it first.
            if (current != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != current.currentSelectedGameObject)
                current.SetSelectedGameObject(null, data);
            // Unlike Unity's input module, a press here sends no initializePotentialDrag and sets
            // no pointerDrag.
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (pressed == null)
                pressed = clickHandler;
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (pressed != null && clickHandler == pressed)
            {
                data.clickCount = 1;
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
        }

        /// <summary>Host hook: the pointer comes to rest over go (pointer enter handlers of go and its parents).</summary>
        public static void HostEnter(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            HoverTo(go, NewPointer(go, ScreenPoint(go)));
        }

        /// <summary>Host hook: a drag that starts on go, from screen point from to to — down, begin drag, drag steps, up, end drag, drop (no click).</summary>
        public static void HostDrag(GameObject go, Vector2 from, Vector2 to)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            PointerEventData data = NewPointer(go, from);
            HoverTo(go, data);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            GameObject dragHandler = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            data.pointerDrag = dragHandler;
            if (dragHandler != null)
                ExecuteEvents.Execute(dragHandler, data, ExecuteEvents.initializePotentialDrag);
            const int steps = 5;
            Vector2 last = from;
            if (dragHandler != null)
            {
                // Begin drag is sent at once. Unity's input module waits until the pointer has
                // moved past pixelDragThreshold when useDragThreshold is set.
                ExecuteEvents.Execute(dragHandler, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = new Vector2(from.x + (to.x - from.x) * i / steps, from.y + (to.y - from.y) * i / steps);
                data.delta = new Vector2(p.x - last.x, p.y - last.y);
                data.position = p;
                last = p;
                if (dragHandler != null)
                    ExecuteEvents.Execute(dragHandler, data, ExecuteEvents.dragHandler);
            }
            data.delta = new Vector2(0f, 0f);
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (dragHandler != null)
            {
                // Drop goes to the hierarchy of go, where the drag started, unlike Unity, which
                // sends it to the object under the pointer on release.
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(dragHandler, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
            data.pointerPress = null;
        }
    }
}
