// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, activation, lookups, messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool inScene;
        internal bool isPlaceholder;
        internal bool dontDestroy;

        public GameObject() : this("New GameObject") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, false, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // Creates an object without life cycle; inScene registers it in the active scene.
        internal GameObject(string name, bool rect, bool inScene)
        {
            m_name = name ?? "";
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_go = this;
            components.Add(m_transform);
            this.inScene = inScene;
            if (inScene) { EngineHost.sceneObjects.Add(this); EngineHost.rootOrder.Add(this); }
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when a tag that is not
        /// defined in the tag manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_active; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy { get { return !destroyed && ActiveChain; } }

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_go.m_active) return false;
                return true;
            }
        }
        // Active in the running scene: the life cycle applies.
        internal bool IsLive { get { return inScene && !destroyed && ActiveChain; } }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = IsLive;
            m_active = value;
            bool now = IsLive;
            if (!was && now) EngineHost.Activate(this);
            else if (was && !now) EngineHost.Deactivate(this);
        }

        // --- components ---
        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // On a placeholder object, a missing concrete component type is added and returned
            // here, while Unity's GetComponent never adds a component and gives null instead.
            if (c == null && isPlaceholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
                c = AddComponent(type);
            return c;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = (T)(object)FindComponent(typeof(T)); return component != null; }

        public Component[] GetComponents(Type type)
        {
            List<Component> l = new List<Component>();
            foreach (Component c in components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T[] GetComponents<T>()
        {
            List<T> l = new List<T>();
            GetComponents(l);
            return l.ToArray();
        }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components) if (c is T) results.Add((T)(object)c);
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !t.m_go.ActiveChain) return;
            foreach (Component c in t.m_go.components)
                if (type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
            foreach (Transform ch in t.children.ToArray())
            {
                Collect(ch, type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            Collect(m_transform, type, includeInactive, l, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            Collect(m_transform, type, includeInactive, l, false);
            return l.ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) l.Add((T)(object)c);
            return l.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }

        /// <summary>
        /// This search ignores whether each object on the way up is active, while Unity's
        /// GetComponentInParent skips components on inactive objects unless inactive ones are asked
        /// for.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                Component c = t.m_go.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> l = new List<Component>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.m_go.ActiveChain)
                    foreach (Component c in t.m_go.components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            foreach (Component c in GetComponentsInParent(typeof(T), includeInactive)) l.Add((T)(object)c);
            return l.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_transform is RectTransform)) ReplaceTransformWithRect();
                return m_transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && FindComponent(componentType) != null)
                return null;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && FindComponent(req) == null && !req.IsAbstract) AddComponent(req);

            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_go = this;
            components.Add(c);
            if (isPlaceholder) Placeholders.Fill(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && inScene)
            {
                EngineHost.behaviours.Add(mb);
                if (IsLive) EngineHost.AwakeAndEnable(mb);
            }
            return c;
        }

        void ReplaceTransformWithRect()
        {
            Transform old = m_transform;
            RectTransform r = new RectTransform();
            r.m_go = this;
            r.m_localPosition = old.m_localPosition;
            r.m_localRotation = old.m_localRotation;
            r.m_localScale = old.m_localScale;
            r.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = r;
            r.children.AddRange(old.children);
            foreach (Transform ch in r.children) ch.m_parent = r;
            old.children.Clear();
            old.m_parent = null;
            old.destroyed = true;
            components[components.IndexOf(old)] = r;
            m_transform = r;
        }

        // --- messages ---
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = EngineHost.Message(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = Broadcast(m_transform, methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(Transform t, string methodName, object parameter)
        {
            bool got = EngineHost.Message(t.m_go, methodName, parameter);
            foreach (Transform ch in t.children.ToArray()) got |= Broadcast(ch, methodName, parameter);
            return got;
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform t = m_transform; t != null; t = t.m_parent) got |= EngineHost.Message(t.m_go, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // --- find ---
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in EngineHost.Roots())
                {
                    if (root.name != first) continue;
                    Transform t = slash < 0 ? root.transform : root.transform.FindStrict(path.Substring(slash + 1));
                    if (t != null && t.m_go.IsLive) return t.m_go;
                }
                if (name.StartsWith("/")) return null;
                foreach (GameObject go in EngineHost.sceneObjects.ToArray())
                {
                    if (!go.IsLive) continue;
                    Transform t = go.transform.FindStrict(path);
                    if (t != null && t.m_go.IsLive) return t.m_go;
                }
                return null;
            }
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
                if (go.IsLive && go.m_name == name) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined just yields null here, while Unity throws for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
                if (go.IsLive && go.tag == tag) return go;
            return null;
        }
        /// <summary>
        /// Likewise, a tag that is not defined gives an empty array here, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
                if (go.IsLive && go.tag == tag) l.Add(go);
            return l.ToArray();
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go == null ? null : m_go.m_transform; } }
        internal override string NameGet() { return m_go == null ? m_name : m_go.name; }
        internal override void NameSet(string value) { if (m_go == null) m_name = value; else m_go.name = value; }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public bool CompareTag(string tag) { return m_go.tag == tag; }

        public Component GetComponent(Type type) { return m_go.GetComponent(type); }
        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_go.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_go.TryGetComponent(out component); }
        public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }
        public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_go.GetComponents(results); }
        public Component GetComponentInChildren(Type t) { return m_go.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return m_go.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_go.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t) { return m_go.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_go.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> result) { m_go.GetComponentsInChildren(result); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_go.GetComponentsInChildren(includeInactive, result); }
        public Component GetComponentInParent(Type t) { return m_go.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }
        public Component[] GetComponentsInParent(Type t, bool includeInactive = false) { return m_go.GetComponentsInParent(t, includeInactive); }
        public T[] GetComponentsInParent<T>() { return m_go.GetComponentsInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return m_go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_go.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_go.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_go.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName) { m_go.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { m_go.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_go.SendMessageUpwards(methodName, value, options); }
    }

    public partial class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null) EngineHost.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_go != null && m_go.IsLive; } }
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, isLive;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        // --- coroutines ---
        public Coroutine StartCoroutine(IEnumerator routine) { return CoroutineRunner.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value != null ? 1 : 0, true);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator e = m.Invoke(this, args) as IEnumerator;
            return CoroutineRunner.Start(this, e, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { CoroutineRunner.Stop(this, c => routine != null && ReferenceEquals(c.routine, routine)); }
        public void StopCoroutine(Coroutine routine) { CoroutineRunner.Stop(this, c => ReferenceEquals(c, routine)); }
        public void StopCoroutine(string methodName) { CoroutineRunner.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { CoroutineRunner.Stop(this, c => true); }

        // --- Invoke ---
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == (object)this); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }
        public bool IsInvoking() { return EngineHost.invokes.Exists(i => i.owner == (object)this); }
        public bool IsInvoking(string methodName) { return EngineHost.invokes.Exists(i => i.owner == (object)this && i.method == methodName); }
    }
}
