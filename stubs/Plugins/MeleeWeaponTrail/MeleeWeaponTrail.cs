// Stand-in for the Melee Weapon Trail plug-in: MeleeWeaponTrail (keeps its settings, draws nothing).
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Emit;
    public Material material;

    public void SetMaterial(Material trailMaterial) { material = trailMaterial; }

    public void Reset() { }
}
