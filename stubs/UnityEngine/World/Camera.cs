// Stand-in for the Unity engine (headless): Camera with real projection math (Screen is 1280x720).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool hdr { get => allowHDR; set => allowHDR = value; }
        public bool allowMSAA { get; set; } = true;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        float m_aspect = -1f;

        public static Camera current => main;
        public static Camera main
        {
            get
            {
                foreach (Camera c in Live()) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras => Live().ToArray();
        public static int allCamerasCount => Live().Count;
        public static int GetAllCameras(Camera[] cams) { List<Camera> l = Live(); int n = Math.Min(l.Count, cams.Length); for (int i = 0; i < n; i++) cams[i] = l[i]; return n; }
        static List<Camera> Live()
        {
            List<Camera> l = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c != null && c.enabled && c.gameObject.activeInHierarchy) l.Add(c);
            l.Sort((a, b) => a.depth.CompareTo(b.depth));
            return l;
        }

        public Rect pixelRect
        {
            get { Rect r = rect; float w = TargetW, h = TargetH; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
            set { float w = TargetW, h = TargetH; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
        float TargetW => targetTexture != null ? targetTexture.width : Screen.width;
        float TargetH => targetTexture != null ? targetTexture.height : Screen.height;
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public float aspect
        {
            get { if (m_aspect > 0f) return m_aspect; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set => m_aspect = value;
        }
        public void ResetAspect() { m_aspect = -1f; }
        public Vector3 velocity => Vector3.zero;

        // camera space: x right, y up, z forward (depth)
        Vector3 ToCam(Vector3 w) => Quaternion.Inverse(transform.rotation) * (w - transform.position);
        Vector3 FromCam(Vector3 c) => transform.position + transform.rotation * c;
        float HalfH(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = ToCam(p);
            float hh = orthographic ? orthographicSize : Mathf.Abs(c.z) < 1e-6f ? 1e-6f : c.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + 0.5f * c.x / (hh * aspect), 0.5f + 0.5f * c.y / hh, c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfH(v.z);
            return FromCam(new Vector3((v.x - 0.5f) * 2f * hh * aspect, (v.y - 0.5f) * 2f * hh, v.z));
        }
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect p = pixelRect;
            return new Vector3(p.width > 0f ? (s.x - p.x) / p.width : 0f, p.height > 0f ? (s.y - p.y) / p.height : 0f, s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.rotation * Vector3.forward : near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));

        public Matrix4x4 worldToCameraMatrix
        {
            get { Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; Matrix4x4 flip = Matrix4x4.Scale(new Vector3(1f, 1f, -1f)); return flip * m; }
        }
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic) return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { }
        }
        public void ResetProjectionMatrix() { }
        public void Render() { }
        public void RenderWithShader(Shader s, string tag) { }
        public void SetReplacementShader(Shader s, string tag) { }
        public void ResetReplacementShader() { }
        public void CopyFrom(Camera o)
        {
            fieldOfView = o.fieldOfView; orthographic = o.orthographic; orthographicSize = o.orthographicSize; nearClipPlane = o.nearClipPlane;
            farClipPlane = o.farClipPlane; depth = o.depth; cullingMask = o.cullingMask; clearFlags = o.clearFlags; backgroundColor = o.backgroundColor;
            rect = o.rect; targetTexture = o.targetTexture; transform.position = o.transform.position; transform.rotation = o.transform.rotation;
        }
    }
}
