// The start: scene 0, the boot scene (GameCore, which loads Title).
using Ire;
using UnityEngine;

namespace IrePlayer
{
    public static class BootScene
    {
        public const string BundleVersion = "1.0.0";

        public static void Build()
        {
            var core = new GameObject("GameCore").AddComponent<GameCore>();
            core.bundleversion = BundleVersion;
            core.assetversion = 1;
            SceneKit.Fill(core.gameObject);
        }
    }
}
