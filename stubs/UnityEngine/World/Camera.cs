// Stand-in for the Unity engine (headless): Camera with real projection math over the full screen (Screen is 1280x720).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        float m_aspect = -1f;

        // The first enabled camera of an active object tagged "MainCamera".
        public static Camera main
        {
            get { foreach (Camera c in Live()) if (c.CompareTag("MainCamera")) return c; return null; }
        }
        static List<Camera> Live()
        {
            List<Camera> l = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c != null && c.enabled && c.gameObject.activeInHierarchy) l.Add(c);
            l.Sort((a, b) => a.depth.CompareTo(b.depth));
            return l;
        }

        public float aspect { get => m_aspect > 0f ? m_aspect : (float)Screen.width / Math.Max(1, Screen.height); set => m_aspect = value; }

        // camera space: x right, y up, z forward (depth)
        Vector3 ToCam(Vector3 w) => Quaternion.Inverse(transform.rotation) * (w - transform.position);
        float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = ToCam(p);
            float hh = HalfHeight(c.z);
            if (Mathf.Abs(hh) < 1e-7f) hh = 1e-7f;
            return new Vector3(0.5f + 0.5f * c.x / (hh * aspect), 0.5f + 0.5f * c.y / hh, c.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }
}
