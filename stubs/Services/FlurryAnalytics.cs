// Stand-in for the Flurry analytics plugin: each call is printed on one line with its values.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        /// <summary>
        /// Ignores both arguments, unlike Flurry, which starts its session under the key.
        /// </summary>
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Debug.Log("Flurry: session starts");
        }

        public static void logEvent(string eventName, bool isTimed = false)
        {
            Debug.Log(string.Format("Flurry: event {0}", eventName));
        }

        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
        {
            var pairs = new List<string>();
            foreach (var pair in parameters)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log(string.Format("Flurry: event {0} {{{1}}}", eventName, string.Join(", ", pairs)));
        }
    }
}
