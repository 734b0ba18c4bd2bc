// Stand-in for Unity's Resources, TextAsset and SceneManagement, plus the blank placeholders that stand for missing prefab content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        internal byte[] m_bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { m_name = name; m_bytes = bytes; }

        public byte[] bytes { get { return m_bytes; } }
        public string text
        {
            get
            {
                byte[] b = m_bytes;
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                return Encoding.UTF8.GetString(b);
            }
        }
        public override string ToString() { return text; }
    }

    public partial class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

        internal static void ClearCache()
        {
            foreach (GameObject go in prefabs.Values) if (!go.destroyed) EngineHost.DestroyNow(go);
            prefabs.Clear();
        }

        static string FullPath(string path) { return Path.Combine(EngineHost.ResourcesPath, path.Replace('\\', '/').TrimStart('/')); }

        static string LastSegment(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i < 0 ? p : p.Substring(i + 1);
        }

        internal static TextAsset LoadText(string path)
        {
            string full = FullPath(path);
            foreach (string ext in textExtensions)
                if (File.Exists(full + ext)) return new TextAsset(LastSegment(path), File.ReadAllBytes(full + ext));
            return null;
        }

        /// <summary>The prefab at path: a placeholder (not in the scene), shaped by its prefab view if there is one. Same object on each call.</summary>
        internal static GameObject LoadPrefab(string path)
        {
            string key = path.Replace('\\', '/').Trim('/');
            GameObject go;
            if (prefabs.TryGetValue(key, out go) && !go.destroyed) return go;
            go = Placeholders.NewPrefab(LastSegment(key));
            prefabs[key] = go;
            string view = FullPath(key) + ".json";
            if (File.Exists(view))
            {
                MethodInfo apply = typeof(Resources).Assembly.GetType("UnityEngine.PrefabView")?.GetMethod("Apply", new[] { typeof(GameObject), typeof(string) });
                if (apply != null)
                {
                    try { apply.Invoke(null, new object[] { go, File.ReadAllText(view) }); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                }
            }
            return go;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type t = systemTypeInstance ?? typeof(Object);
            // Asking for a GameObject always gives a placeholder prefab, even for a path with no
            // asset, where Unity returns null.
            if (t == typeof(GameObject)) return LoadPrefab(path);
            if (t == typeof(Object) || t == typeof(TextAsset))
            {
                TextAsset ta = LoadText(path);
                if (ta != null || t == typeof(TextAsset)) return ta;
                // With type Object and no text file, the result falls back to a placeholder prefab
                // rather than null as in Unity. With type TextAsset, a missing file still gives
                // null.
                return LoadPrefab(path);
            }
            // A component type yields whatever the placeholder prefab carries, even when nothing
            // exists at the path, where Unity returns null.
            if (typeof(Component).IsAssignableFrom(t)) return LoadPrefab(path).GetComponent(t);
            switch (t.Name)
            {
                // These types get a blank new object named after the last path segment whether or
                // not anything exists at the path. Unity returns null for a missing asset.
                case "Sprite": case "Texture2D": case "AudioClip": case "Material":
                    return Placeholders.NewBlank(t, LastSegment(path));
                case "Texture":
                    return Placeholders.NewBlank(typeof(Resources).Assembly.GetType("UnityEngine.Texture2D"), LastSegment(path));
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> l = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> l = new List<Object>();
            string dir = FullPath(path);
            // Only text files directly in the folder are listed, and only for type Object or
            // TextAsset. Any other type gives an empty array, unlike Unity, which also returns
            // prefabs, textures and other assets of the asked type.
            if ((systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)) && Directory.Exists(dir))
            {
                List<string> files = new List<string>(Directory.GetFiles(dir));
                files.Sort(StringComparer.Ordinal);
                foreach (string f in files)
                    if (Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) >= 0)
                        l.Add(new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f)));
            }
            return l.ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            // The load runs synchronously and the request is already complete on return, whereas
            // Unity loads in the background and reports isDone only later.
            r.m_asset = Load(path, type);
            r.Complete();
            return r;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completes at once and frees nothing, where Unity unloads assets that are no longer
            // referenced.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>Blank placeholders for prefab content that is not there (see DESIGN.md).</summary>
    internal static class Placeholders
    {
        [ThreadStatic] static int depth;

        internal static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name, true, false);
            go.isPlaceholder = true;
            return go;
        }

        internal static GameObject NewChild(GameObject parent, string name)
        {
            GameObject go = new GameObject(name, true, parent.inScene);
            go.isPlaceholder = true;
            EngineHost.rootOrder.Remove(go);
            go.m_transform.m_parent = parent.m_transform;
            parent.m_transform.children.Add(go.m_transform);
            return go;
        }

        static GameObject ChildNamed(GameObject parent, string name)
        {
            foreach (Transform c in parent.m_transform.children)
                if (c.m_go.m_name == name && !c.destroyed) return c.m_go;
            return NewChild(parent, name);
        }

        internal static Object NewBlank(Type t, string name)
        {
            if (t == null || t.IsAbstract) return null;
            Object o = null;
            try
            {
                if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
                else if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    o = (Object)Activator.CreateInstance(t, true);
                else
                {
                    foreach (ConstructorInfo c in t.GetConstructors())
                    {
                        ParameterInfo[] ps = c.GetParameters();
                        object[] args = new object[ps.Length];
                        bool ok = true;
                        for (int i = 0; i < ps.Length && ok; i++)
                        {
                            Type pt = ps[i].ParameterType;
                            if (pt == typeof(int)) args[i] = 1;
                            else if (pt == typeof(float)) args[i] = 1f;
                            else if (pt == typeof(bool)) args[i] = false;
                            else if (pt.IsEnum) args[i] = Activator.CreateInstance(pt);
                            else ok = false;
                        }
                        if (ok) { o = (Object)c.Invoke(args); break; }
                    }
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            if (o != null) o.name = name;
            return o;
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        // An array field: the children of an existing descendant named after the field (a prefab view makes them), else empty.
        static Array Elements(GameObject go, string name, Type et)
        {
            Transform holder = FindExisting(go.m_transform, name);
            List<object> items = new List<object>();
            if (holder != null && (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)))
                foreach (Transform c in holder.children)
                {
                    object v = et == typeof(GameObject) ? c.m_go : (object)c.m_go.FindComponent(et);
                    if (v != null) items.Add(v);
                }
            Array a = Array.CreateInstance(et, items.Count);
            for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
            return a;
        }

        static Transform FindExisting(Transform t, string name)
        {
            foreach (Transform c in t.children)
            {
                if (c.destroyed) continue;
                if (c.m_go.m_name == name) return c;
                Transform found = FindExisting(c, name);
                if (found != null) return found;
            }
            return null;
        }

        // The null slots of an array the class sized itself (e.g. new Item[3]) get components on children named field + index.
        static void FillSlots(Array array, GameObject go, string name)
        {
            Type et = array.GetType().GetElementType();
            if (!typeof(Component).IsAssignableFrom(et) || et.IsAbstract) return;
            for (int i = 0; i < array.Length; i++)
            {
                if (array.GetValue(i) is Object o && o) continue;
                GameObject child = ChildNamed(go, name + i);
                array.SetValue(child.FindComponent(et) ?? child.AddComponent(et), i);
            }
        }

        // Fills the empty serialized reference fields of a component just added to a placeholder.
        internal static void Fill(Component c)
        {
            if (depth >= 3) return;
            depth++;
            try
            {
                GameObject go = c.m_go;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerializedField(f)) continue;
                        Type ft = f.FieldType;
                        object cur = f.GetValue(c);
                        if (ft == typeof(string)) { if (cur == null) f.SetValue(c, ""); continue; }
                        if (ft.IsArray) { if (cur == null) f.SetValue(c, Elements(go, f.Name, ft.GetElementType())); else FillSlots((Array)cur, go, f.Name); continue; }
                        if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (cur == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                        if (!typeof(Object).IsAssignableFrom(ft)) continue;
                        if (cur is Object && (Object)cur) continue;
                        object v = null;
                        if (ft == typeof(GameObject)) v = ChildNamed(go, f.Name);
                        else if (typeof(Transform).IsAssignableFrom(ft)) v = ChildNamed(go, f.Name).transform;
                        else if (typeof(Component).IsAssignableFrom(ft))
                        {
                            if (ft.IsAbstract || ft.IsInterface) continue;
                            // A reference to a component an ancestor carries is a back-reference (e.g. a panel to its window).
                            for (Transform up = go.m_transform.m_parent; up != null && v == null; up = up.m_parent) v = up.m_go.FindComponent(ft);
                            if (v != null) { f.SetValue(c, v); continue; }
                            GameObject child = ChildNamed(go, f.Name);
                            v = child.FindComponent(ft) ?? child.AddComponent(ft);
                        }
                        else v = NewBlank(ft, f.Name);
                        if (v != null && ft.IsInstanceOfType(v)) f.SetValue(c, v);
                    }
                }
            }
            finally { depth--; }
        }
    }

}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public partial struct Scene
    {
        internal string m_name;
        internal int m_index;
        public string name { get { return m_name ?? ""; } }
        /// <summary>
        /// Built from the name under a fixed folder rather than taken from the build settings as in
        /// Unity.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return m_index; } }
        public bool isLoaded { get { return true; } }
        /// <summary>
        /// Always true, even for a default Scene value, where Unity reports false for a scene that
        /// is not valid.
        /// </summary>
        public bool IsValid() { return true; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects() { return new List<GameObject>(EngineHost.Roots()).ToArray(); }
    }

    public partial class SceneManager
    {
        static Scene active = new Scene { m_name = "Main", m_index = 0 };

        public static int sceneCount { get { return 1; } }
        public static int sceneCountInBuildSettings { get { return 1; } }
        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// Accepts any scene, where Unity returns false for a scene that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { active = scene; return true; }

        // No scene files: loading one ends every object not kept with DontDestroyOnLoad (at the end of the frame).
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The build index is used as the scene name, and buildIndex stays 0.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString(), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in EngineHost.Roots())
                    if (!go.dontDestroy) Object.Destroy(go);
            // Even in Additive mode this replaces the active scene, and buildIndex resets to 0.
            // Unity keeps the current active scene when one is added additively.
            active = new Scene { m_name = sceneName, m_index = 0 };
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex.ToString(), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // The load takes effect at once and the operation is already complete on return, where
            // Unity finishes it on later frames.
            LoadScene(sceneName, mode);
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
