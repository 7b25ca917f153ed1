// Stand-in for the Unity engine (UnityEngine.Analytics): custom events are kept in Analytics.Events and logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Every custom event (stand-in only), with a copy of its data as it was when sent.
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string name, IDictionary<string, object> data)>();

        static void HostReset() { Events.Clear(); }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            Events.Add((customEventName, copy));
            Debug.Log("Analytics.CustomEvent " + customEventName + " {" + string.Join(", ", copy.Select(kv => kv.Key + ": " + kv.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
