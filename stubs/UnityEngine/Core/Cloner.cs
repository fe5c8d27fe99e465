// Stand-in for the Unity engine (headless): Object.Instantiate (hierarchy clone with reference remapping).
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
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var srcGo = original is GameObject g ? g : ((Component)original).m_go;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var clone = CloneTree(srcGo, map);
                foreach (var kv in new List<KeyValuePair<object, object>>(map)) if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, sc.GetType(), map, 0);
                clone.m_name = srcGo.m_name + "(Clone)";
                var t = clone.m_transform; var st = srcGo.m_transform;
                if (parent != null)
                {
                    t.m_parent = parent; parent.m_children.Add(t);
                    if (worldSpace && pos == null) { t.rotation = st.rotation; t.position = st.position; }
                }
                else { t.m_lp = st.position; t.m_lr = st.rotation; }
                if (pos != null) { t.rotation = rot.Value; t.position = pos.Value; }
                if (!clone.m_asset && clone.activeInHierarchy) HeadlessLoop.ActiveChanged(clone, false);
                return (Object)map[original];
            }
            // assets (ScriptableObject, Material, TextAsset ...): a copy of the object
            var copy = original.ShallowCopy();
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            }
            else FixEngineFields(copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.m_name = original.m_name + "(Clone)";
            if (copy is ScriptableObject) { HeadlessLoop.Send(copy, "Awake", null, false); HeadlessLoop.Send(copy, "OnEnable", null, false); }
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_name) { tag = src.tag, layer = src.layer };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            var st = src.m_transform; var t = go.m_transform;
            map[st] = t;
            t.m_lp = st.m_lp; t.m_lr = st.m_lr; t.m_ls = st.m_ls;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var ch in st.m_children)
            {
                if (ch.m_go.m_destroyed) continue;
                var cg = CloneTree(ch.m_go, map);
                cg.m_transform.m_parent = t; t.m_children.Add(cg.m_transform);
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        static bool IsBase(Type t) => t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        /// <summary>Copies fields as Unity's serializer would: user types their public and [SerializeField]
        /// fields, engine types all their state; references into the clone are remapped.</summary>
        internal static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (var ty = type; ty != null && !IsBase(ty); ty = ty.BaseType)
            {
                bool engine = IsEngineType(ty);
                foreach (var f in ty.GetFields(Fields))
                {
                    if (engine) { f.SetValue(dst, EngineValue(f.GetValue(src), map)); continue; }
                    if (!IsSerialized(f)) continue;
                    var v = SerializedValue(f.GetValue(src), f.FieldType, map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }
        internal static bool IsSerialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsNotSerialized && !f.IsLiteral
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static object Remap(Object o, Dictionary<object, object> map) => map.TryGetValue(o, out var n) ? n : o;

        static object SerializedValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in this stub, whereas Unity's serializer fills a null field
            // of a serializable class with a new default instance when it copies it.
            if (v == null) return null;
            if (v is Object o) return Remap(o, map);
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 7) return Skip;
            if (IsEngineType(t)) return EngineValue(v, map);
            if (v is Array a)
            {
                if (a.Rank != 1) return Skip;
                var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { var e = SerializedValue(a.GetValue(i), et, map, depth + 1); if (e != Skip) na.SetValue(e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var x = SerializedValue(e, et, map, depth + 1); nl.Add(x == Skip ? null : x); }
                return nl;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false) || typeof(IDictionary).IsAssignableFrom(t) || declared.IsInterface || declared == typeof(object)) return Skip;
            // The copy is built from the value's runtime type, whereas Unity serializes such a
            // field by its declared type, so there a derived instance comes back as the declared
            // class without its extra fields.
            object n = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : New(t);
            if (n == null) return Skip;
            CopyFields(v, n, t, map, depth + 1);
            return n;
        }
        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); } catch { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Engine state: Objects remapped; arrays, collections and the engine's own state objects copied (aliasing kept); anything else shared.</summary>
        static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object EngineValue(object v, Dictionary<object, object> map, int depth = 0)
        {
            if (v == null) return null;
            if (v is Object o) return Remap(o, map);
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || v is Type || v is MemberInfo || depth > 16) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return v;
                var na = (Array)a.Clone(); map[v] = na;
                for (int i = 0; i < na.Length; i++) na.SetValue(EngineValue(na.GetValue(i), map, depth + 1), i);
                return na;
            }
            bool coll = t.IsGenericType && t.Namespace == "System.Collections.Generic" && t.GetConstructor(Type.EmptyTypes) != null;
            if (coll && v is IDictionary d)
            {
                var nd = (IDictionary)Activator.CreateInstance(t); map[v] = nd;
                foreach (DictionaryEntry kv in d) nd[EngineValue(kv.Key, map, depth + 1)] = EngineValue(kv.Value, map, depth + 1);
                return nd;
            }
            if (coll && v is IList l)
            {
                var nl = (IList)Activator.CreateInstance(t); map[v] = nl;
                foreach (var e in l) nl.Add(EngineValue(e, map, depth + 1));
                return nl;
            }
            if (!IsEngineType(t)) return v;
            var n = s_memberwise.Invoke(v, null); map[v] = n;
            for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                foreach (var f in ty.GetFields(Fields)) f.SetValue(n, EngineValue(f.GetValue(n), map, depth + 1));
            return n;
        }
        static void FixEngineFields(object copy, Dictionary<object, object> map)
        {
            for (var ty = copy.GetType(); ty != null && !IsBase(ty); ty = ty.BaseType)
                foreach (var f in ty.GetFields(Fields)) f.SetValue(copy, EngineValue(f.GetValue(copy), map));
        }
    }
}
