// Stand-in for the Thinksquirrel Camera Shake plug-in: CameraShake (keeps the shake settings, moves nothing).
using System.Collections.Generic;
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        private static readonly List<CameraShake> active = new List<CameraShake>();

        public float distance = 0.1f;
        public int shakeCount;

        // Every enabled CameraShake.
        public static CameraShake[] GetComponents() { return active.ToArray(); }

        public void Shake() { shakeCount++; }

        void OnEnable() { if (!active.Contains(this)) active.Add(this); }
        void OnDisable() { active.Remove(this); }
    }
}
