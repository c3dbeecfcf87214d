// Stand-in for Umeng.Analytics, the custom-event class of the outside Umeng SDK. There is no
// analytics service here: each call logs its event with Debug.Log and returns.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            string described = attributes == null ? "" : string.Join(", ", attributes.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("Umeng Event " + eventId + " {" + described + "}");
        }
    }
}
