// Stand-in for Unity's UnityEngine.Analytics: custom events are kept in memory, nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        private static readonly List<(string name, IDictionary<string, object> data)> sent = new List<(string, IDictionary<string, object>)>();
        // The events sent so far (stand-in only), each with a copy of its data.
        public static IReadOnlyList<(string name, IDictionary<string, object> data)> SentEvents => sent;

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            sent.Add((customEventName, eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}
