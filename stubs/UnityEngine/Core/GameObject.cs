// Stand-in for the Unity engine (headless): GameObject (components, activation, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only Sphere and Cube exist here, while Unity also defines Capsule, Cylinder, Plane and Quad.
    /// </summary>
    public enum PrimitiveType { Sphere = 0, Cube = 3 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true, m_asset, m_destroying;
        internal SceneData m_scene;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { m_name = name ?? ""; HeadlessLoop.RegisterGameObject(this); m_transform = new Transform(); Attach(m_transform); }

        internal void Attach(Component c) { c.m_go = this; c.m_info = HeadlessLoop.GetInfo(c.GetType()); m_components.Add(c); HeadlessLoop.RegisterComponent(c); }

        public Transform transform => m_transform;
        /// <summary>
        /// Any string is stored and null becomes "Untagged". Unity rejects a tag that is not
        /// defined in the project, and its FindWithTag throws for one, while the lookups here just
        /// find nothing.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is stored here, while Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => new Scene(HeadlessLoop.SceneOf(this));
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy { get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false; return true; } }
        public void SetActive(bool value) => HeadlessLoop.SetActive(this, value);
        public bool CompareTag(string tag) => m_tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => HeadlessLoop.AddComponent(this, componentType);

        static bool Live(Component c) => !c.m_destroyed;
        public Component GetComponent(Type type) { foreach (var c in m_components) if (Live(c) && type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() { foreach (var c in m_components) if (Live(c) && c is T t) return t; return default; }
        public T[] GetComponents<T>() => m_components.Where(Live).OfType<T>().ToArray();

        // self first, then children depth first; inactive objects skipped unless includeInactive
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in m_transform.m_children.ToArray())
                foreach (var g in ch.m_go.SelfAndDescendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.m_parent) if (includeInactive || t.m_go.activeInHierarchy) yield return t.m_go;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var g in SelfAndDescendants(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() { foreach (var g in SelfAndAncestors(false)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default; }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => HeadlessLoop.SendMessage(new[] { this }, methodName, value, options);

        // ---- finding (live, active objects only) ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var g in HeadlessLoop.LiveGameObjects())
            {
                if (g.m_name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                var t = g.m_transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_parent; ok = t != null && t.m_go.m_name == parts[i]; }
                if (ok && (!rooted || t.m_parent == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => HeadlessLoop.LiveGameObjects().FirstOrDefault(g => g.m_tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => HeadlessLoop.LiveGameObjects().Where(g => g.m_tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            string col = type == PrimitiveType.Sphere ? "SphereCollider" : "BoxCollider";
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", col })
            { var t = HeadlessLoop.FindType("UnityEngine." + n); if (t != null && typeof(Component).IsAssignableFrom(t)) go.AddComponent(t); }
            return go;
        }
    }
}
