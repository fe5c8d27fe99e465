// Stand-in for Unity Analytics (headless): every event is written to the log with its values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// This always answers Ok, whereas Unity Analytics can also return results such as
        /// NotInitialized or AnalyticsDisabled.
        /// </summary>
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("[Analytics] Transaction " + productId + " " + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + currency);
            return AnalyticsResult.Ok;
        }
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) { return Send("level_start", levelName, eventData); }
        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) { return Send("level_complete", levelName, eventData); }
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null) { return Send(eventName, null, eventData); }

        public static AnalyticsResult AdStart(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null)
        {
            return Send("ad_start", "rewarded=" + rewarded + (network != null ? " network=" + network : "") + (placementId != null ? " placement=" + placementId : ""), eventData);
        }

        /// <summary>
        /// Every event reports Ok here, even where Unity Analytics would reject or limit it.
        /// </summary>
        static AnalyticsResult Send(string name, string arg, IDictionary<string, object> data)
        {
            string values = data == null ? "" : " {" + string.Join(", ", data.Select(kv => kv.Key + "=" + System.Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))) + "}";
            Debug.Log("[Analytics] " + name + (arg != null ? " " + arg : "") + values);
            return AnalyticsResult.Ok;
        }
    }
}
