// Stand-in for the effect package's PlayAudio: a sound on an effect (no sound here).
using UnityEngine;

public class PlayAudio : MonoBehaviour
{
    public void Stop() { }
}
