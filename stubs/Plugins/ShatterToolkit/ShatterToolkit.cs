// Stand-in for the Shatter Toolkit plug-in: IHull, FastHull, UvMapper, ColorMapper (a split gives empty hulls).
using UnityEngine;

namespace ShatterToolkit
{
    public interface IHull
    {
        bool IsEmpty { get; }
        void Split(Vector3 localPointOnPlane, Vector3 localPlaneNormal, bool fillCut, UvMapper uvMapper, ColorMapper colorMapper, out IHull resultA, out IHull resultB);
        Mesh GetMesh();
    }

    public class FastHull : IHull
    {
        private readonly Vector3[] vertices;
        private readonly int[] triangles;

        public FastHull(Mesh mesh)
        {
            vertices = mesh != null ? mesh.vertices : new Vector3[0];
            triangles = mesh != null ? mesh.triangles : new int[0];
        }

        public bool IsEmpty { get { return vertices == null || vertices.Length == 0; } }

        // No geometry is cut here: both halves come back empty, so the caller keeps no pieces.
        public void Split(Vector3 localPointOnPlane, Vector3 localPlaneNormal, bool fillCut, UvMapper uvMapper, ColorMapper colorMapper, out IHull resultA, out IHull resultB)
        {
            resultA = new FastHull(null);
            resultB = new FastHull(null);
        }

        public Mesh GetMesh()
        {
            Mesh mesh = new Mesh();
            mesh.vertices = vertices ?? new Vector3[0];
            mesh.triangles = triangles ?? new int[0];
            mesh.RecalculateBounds();
            return mesh;
        }
    }

    public class UvMapper : MonoBehaviour { }

    public class ColorMapper : MonoBehaviour { }
}
