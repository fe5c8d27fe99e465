// Stand-in for the FxPro plug-in (screen post effects): FxPro settings component, draws nothing.
using UnityEngine;

public class FxPro : MonoBehaviour
{
    public bool BloomEnabled = true;
    public bool DOFEnabled = true;
    public bool ColorEffectsEnabled = true;
    public float FilmGrainIntensity = 0.5f;
}
