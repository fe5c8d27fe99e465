// Stand-in for the mesh particle effect plug-in: PSMeshRendererUpdater (keeps the mesh it is attached to, draws nothing).
using UnityEngine;

public class PSMeshRendererUpdater : MonoBehaviour
{
    public GameObject MeshObject;

    public void UpdateMeshEffect(GameObject meshObject) { MeshObject = meshObject; }
}
