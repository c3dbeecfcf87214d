// Stand-in for ThinkingAnalyticsAPI, the entry class of the outside ThinkingData analytics SDK.
// There is no analytics service here: each call logs its event with Debug.Log and returns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ThinkingAnalytics
{
    public static class ThinkingAnalyticsAPI
    {
        public static void TimeEvent(string eventName)
        {
            Debug.Log("ThinkingAnalytics TimeEvent " + eventName);
        }

        public static void UserAdd(Dictionary<string, object> properties, string appId)
        {
            Debug.Log("ThinkingAnalytics UserAdd " + Describe(properties));
        }

        public static void UserSetOnce(Dictionary<string, object> properties)
        {
            Debug.Log("ThinkingAnalytics UserSetOnce " + Describe(properties));
        }

        static string Describe(Dictionary<string, object> properties)
        {
            if (properties == null)
                return "{}";
            return "{" + string.Join(", ", properties.Select(pair => pair.Key + "=" + pair.Value)) + "}";
        }
    }
}
