// Stand-in for Unity's AssetBundle and its load requests: every bundle (file or not) loads as a placeholder whose assets come from the Resources placeholder path (prefabs as placeholder prefabs, other assets blank); an empty file is no bundle and fails to load.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle { get { return m_bundle; } }
    }

    public partial class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        internal Object[] m_allAssets = new Object[0];
        public Object asset { get { return m_asset; } }
        public Object[] allAssets { get { return m_allAssets; } }
    }

    public partial class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Always false in this stub, even for a bundle of scenes.
        /// </summary>
        public bool isStreamedSceneAssetBundle { get { return false; } }

        // The loaded bundle with this name, opened now if it is not loaded yet.
        internal static AssetBundle Open(string name)
        {
            name = name ?? "";
            lock (loaded)
            {
                AssetBundle b;
                if (loaded.TryGetValue(name, out b) && b != null) return b;
                b = new AssetBundle();
                b.name = name;
                loaded[name] = b;
                return b;
            }
        }

        static AssetBundleCreateRequest Done(AssetBundle b)
        {
            AssetBundleCreateRequest r = new AssetBundleCreateRequest();
            r.m_bundle = b;
            r.Complete();
            return r;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            // Unity gives null for a missing file and for a bundle already loaded; here only an
            // empty existing file fails, and a repeat load returns the same bundle.
            if (File.Exists(path) && new FileInfo(path).Length == 0) return null;
            return Open(Path.GetFileName(path ?? ""));
        }
        /// <summary>
        /// The CRC is ignored here, while Unity checks it and refuses a mismatched bundle.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) { return LoadFromFile(path); }
        /// <summary>
        /// These requests are complete when returned, where Unity finishes them over later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return Done(LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) { return Done(LoadFromFile(path)); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset) { return Done(LoadFromFile(path)); }

        static int memoryCount;
        /// <summary>
        /// The bytes are never read; each call opens a new empty bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open("memory" + (++memoryCount)); }
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return LoadFromMemory(binary); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return Done(LoadFromMemory(binary)); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return Done(LoadFromMemory(binary)); }
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { return LoadFromMemoryAsync(binary); }
        public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            lock (loaded)
            {
                List<AssetBundle> l = new List<AssetBundle>();
                foreach (AssetBundle b in loaded.Values) if (b != null) l.Add(b);
                return l;
            }
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in GetAllLoadedAssetBundles()) b.Unload(unloadAllObjects);
        }

        /// <summary>
        /// Always true here, while Unity answers true only for assets the bundle holds.
        /// </summary>
        public bool Contains(string name) { return true; }

        public string[] GetAllAssetNames()
        {
            List<string> names = new List<string>();
            foreach (Object o in assets.Values) if (o != null && !names.Contains(o.name)) names.Add(o.name);
            return names.ToArray();
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            type = type ?? typeof(Object);
            string key = type.FullName + "|" + name;
            Object asset;
            if (assets.TryGetValue(key, out asset) && asset != null) return asset;
            // the asset name may be given as a path with an extension ("Assets/.../Island.prefab")
            string path = name.Replace('\\', '/');
            string ext = Path.GetExtension(path);
            if (ext.Length > 0) path = path.Substring(0, path.Length - ext.Length);
            if (type == typeof(Object) || type == typeof(GameObject)) asset = Resources.Load(path, typeof(GameObject));
            else
            {
                asset = Resources.Load(path, type);
                if (asset == null)
                {
                    Type blank = type.IsAssignableFrom(typeof(Texture2D)) ? typeof(Texture2D) : type;
                    asset = Placeholders.NewBlank(blank, Path.GetFileName(path));
                }
            }
            if (asset != null) assets[key] = asset;
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_asset = LoadAsset(name, type);
            r.m_allAssets = r.m_asset == null ? new Object[0] : new[] { r.m_asset };
            r.Complete();
            return r;
        }

        // The assets loaded from this bundle so far (its contents are not known otherwise).
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> l = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
        public Object[] LoadAllAssets(Type type)
        {
            List<Object> l = new List<Object>();
            foreach (Object o in assets.Values)
                if (o != null && type.IsInstanceOfType(o) && !l.Contains(o)) l.Add(o);
            return l.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync()
        {
            AssetBundleRequest r = new AssetBundleRequest();
            r.m_allAssets = LoadAllAssets();
            r.m_asset = r.m_allAssets.Length > 0 ? r.m_allAssets[0] : null;
            r.Complete();
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (loaded)
            {
                AssetBundle b;
                if (loaded.TryGetValue(name, out b) && ReferenceEquals(b, this)) loaded.Remove(name);
            }
            if (unloadAllLoadedObjects)
                foreach (Object o in assets.Values) if (o != null) EngineHost.DestroyNow(o);
            assets.Clear();
            EngineHost.DestroyNow(this);
        }
    }
}
