// Stand-in for the Unity engine (headless): Component, Behaviour, MonoBehaviour (coroutines, Invoke, messages).
using System;
using System.Collections;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_awoken, m_onEnabled, m_started, m_startQueued;
        internal HeadlessLoop.TypeInfo m_info;

        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public bool CompareTag(string tag) => m_go.CompareTag(tag);

        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get => m_enabled; set => HeadlessLoop.SetEnabled(this, value); }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// useGUILayout is only stored in this stub; in Unity, setting it false skips the GUILayout
        /// layout pass before OnGUI.
        /// </summary>
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) => HeadlessLoop.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => HeadlessLoop.StopCoroutines(this, c => ReferenceEquals(c.m_root, routine));

        public void Invoke(string methodName, float time) => HeadlessLoop.AddInvoke(this, methodName, time, -1f);
        public void CancelInvoke() => HeadlessLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => HeadlessLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => HeadlessLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => HeadlessLoop.IsInvoking(this, methodName);
    }
}
