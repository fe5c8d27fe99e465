// Stand-in for the Unity engine (headless): Object (fake null, Destroy, Instantiate, Find), ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        internal string m_name = "";

        public string name
        {
            get => this is Component c && !ReferenceEquals(c.m_go, null) ? c.m_go.m_name : m_name;
            set { if (this is Component c && !ReferenceEquals(c.m_go, null)) c.m_go.m_name = value ?? ""; else m_name = value ?? ""; }
        }
        public int GetInstanceID() => m_id;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.m_destroyed, bn = ReferenceEquals(b, null) || b.m_destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override int GetHashCode() => m_id;
        public override string ToString() => m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.m_id = ++s_nextId; c.m_destroyed = false; return c; }

        // ---- destruction (the work is done by HeadlessLoop at the end of the frame) ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => HeadlessLoop.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => HeadlessLoop.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored here and nothing of it is passed on, whereas Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => HeadlessLoop.DestroyNow(obj);
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DontDestroyOnLoad(Object target) => HeadlessLoop.DontDestroyOnLoad(target);

        // ---- cloning ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object => HeadlessLoop.FindLive(typeof(T), false).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => HeadlessLoop.FindLive(type, true).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)HeadlessLoop.FindLive(typeof(T), true).FirstOrDefault();
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { HeadlessLoop.s_scriptables.Add(new WeakReference<ScriptableObject>(this)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            HeadlessLoop.Send(so, "Awake", null, false);
            HeadlessLoop.Send(so, "OnEnable", null, false);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
