// Stand-in for Unity's Instantiate: clones a hierarchy with its components and serialized fields, references into the source remapped to the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Assembly corelib = typeof(object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPose, Vector3 pos, Quaternion rot)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component) src = ((Component)original).m_go;
            if ((object)src == null)
            {
                Object copy = original.CloneAsset();
                copy.m_name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
            root.m_name = src.m_name + "(Clone)";

            Transform t = root.m_transform;
            Vector3 wp = src.m_transform.position;
            Quaternion wr = src.m_transform.rotation;
            if ((object)parent != null && !parent.destroyed)
            {
                t.m_parent = parent;
                parent.children.Add(t);
            }
            if (hasPose) { t.position = pos; t.rotation = rot; }
            else if (worldStays && t.m_parent != null) { t.position = wp; t.rotation = wr; }

            bool toScene = t.m_parent == null || t.m_parent.m_go.inScene;
            if (toScene)
            {
                EngineHost.EnterScene(root);
                if (root.IsLive) EngineHost.Activate(root);
            }
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            Transform st = src.m_transform;
            GameObject go = new GameObject(src.m_name, st is RectTransform, false);
            go.m_active = src.m_active;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isPlaceholder = src.isPlaceholder;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            Transform t = go.m_transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            RectTransform sr = st as RectTransform;
            if (sr != null)
            {
                RectTransform r = (RectTransform)t;
                r.anchorMin = sr.anchorMin;
                r.anchorMax = sr.anchorMax;
                r.pivot = sr.pivot;
                r.sizeDelta = sr.sizeDelta;
            }
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = go;
                n.hideFlags = c.hideFlags;
                if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform ch in st.children)
            {
                if (ch.destroyed) continue;
                GameObject cg = CloneTree(ch.m_go, map);
                cg.m_transform.m_parent = t;
                t.children.Add(cg.m_transform);
            }
            return go;
        }

        static bool StopAt(Type t)
        {
            return t == null || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; !StopAt(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!engineType)
                    {
                        if (f.IsInitOnly) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                    }
                    object v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type a = t.GetGenericArguments()[0];
                return !(a.IsGenericType && a.GetGenericTypeDefinition() == typeof(List<>)) && !a.IsArray && IsSerializableType(a);
            }
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == corelib) return t == typeof(decimal);
            if (t.IsValueType) return t.Assembly == engine || t.IsSerializable;
            return t.IsSerializable;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null list, array or serializable class value stays null in the clone here, whereas
            // Unity's serializer fills such a field with an empty list or array, or with a new
            // default instance of the class.
            if (v == null) return null;
            Object uo = v as Object;
            if ((object)uo != null)
            {
                object m;
                return map.TryGetValue(uo, out m) ? m : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            // Past depth 8 the value is dropped, so the clone's field keeps whatever its newly
            // built instance holds; Unity's own serializer instead stops nesting at a depth limit
            // of 10.
            if (v is Delegate || depth > 8) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return Skip;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    if (e == Skip) return Skip;
                    n.SetValue(e, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map, depth + 1);
                    if (c == Skip) return Skip;
                    n.Add(c);
                }
                return n;
            }
            if (t.Assembly == corelib) return t.IsValueType ? v : Skip;
            if (t.IsValueType)
            {
                if (t.Assembly == engine) return v;
                if (!t.IsSerializable) return Skip;
            }
            else if (!t.IsSerializable) return Skip;
            object copy = t.IsValueType ? Activator.CreateInstance(t) : NewInstance(t);
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }

        static object NewInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
