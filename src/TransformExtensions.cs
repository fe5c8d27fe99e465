using UnityEngine;

/// <summary>
/// Extension methods for transforms and the components on them.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Turns off this collider and every collider under its GameObject, so the object takes no
    /// more touches or hits.
    /// </summary>
    public static void DisableColliders(this Collider collider)
    {
        if (collider == null)
            return;

        Collider[] colliders = collider.GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < colliders.Length; ++i)
            colliders[i].enabled = false;
    }
}
