// Stand-in for the GameAnalytics SDK: each event is printed on one line with its values.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GA_Progression
    {
        public enum GAProgressionStatus
        {
            GAProgressionStatusStart,
            GAProgressionStatusComplete
        }
    }

    public class GA_Resource
    {
        public enum GAResourceFlowType
        {
            GAResourceFlowTypeSource,
            GAResourceFlowTypeSink
        }
    }

    /// <summary>
    /// Nothing is queued or sent here, whereas the SDK sends each event to the GameAnalytics
    /// service.
    /// </summary>
    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, string progression02)
        {
            Debug.Log(string.Format("GameAnalytics: progression {0} {1}:{2}", status, progression01, progression02));
        }

        public static void NewProgressionEvent(GA_Progression.GAProgressionStatus status, string progression01, string progression02, int score)
        {
            Debug.Log(string.Format("GameAnalytics: progression {0} {1}:{2} score {3}", status, progression01, progression02, score));
        }

        public static void NewResourceEvent(GA_Resource.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log(string.Format("GameAnalytics: resource {0} {1} {2} {3}:{4}", flowType, currency, amount, itemType, itemId));
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log(string.Format("GameAnalytics: design {0}", eventName));
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Debug.Log(string.Format("GameAnalytics: business {0} {1} {2}:{3} cart {4}", currency, amount, itemType, itemId, cartType));
        }
    }
}
