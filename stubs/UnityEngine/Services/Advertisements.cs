// Stand-in for Unity Ads (headless): no ad is ever ready; Show answers Failed through the callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        /// <summary>
        /// testMode is ignored here, while Unity Ads uses it to request test ads.
        /// </summary>
        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("[Advertisement] Initialize " + gameId + ": no ad network in this build");
        }

        public static bool IsReady(string placementId = null) { return false; }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Debug.Log("[Advertisement] Show " + placementId + ": Failed (no ads)");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
        }
    }
}
