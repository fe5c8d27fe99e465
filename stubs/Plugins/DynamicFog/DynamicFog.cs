// Stand-in for the Dynamic Fog & Mist plug-in: DynamicFog component, draws nothing.
using UnityEngine;

namespace DynamicFogAndMist
{
    public class DynamicFog : MonoBehaviour { }
}
