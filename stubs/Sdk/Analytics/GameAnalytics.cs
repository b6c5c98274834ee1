// Stands in for the GameAnalytics SDK (GameAnalyticsSDK): events are logged through
// UnityEngine.Debug.Log, nothing is sent.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Complete
    }

    public enum GAResourceFlowType
    {
        Source,
        Sink
    }

    public static class GameAnalytics
    {
        public static void Initialize(string gameKey, string secretKey)
        {
            Debug.Log("GameAnalytics initialized (nothing is sent).");
        }

        /// <summary>
        /// The receipt and signature are dropped here; GameAnalytics sends them with the event so
        /// the purchase can be validated.
        /// </summary>
        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Debug.Log("GameAnalytics business event: " + amount + " " + currency + " (cents) for " + itemType + "/" + itemId + " in " + cartType + ".");
        }

        public static void NewDesignEvent(string eventName)
        {
            Debug.Log("GameAnalytics design event '" + eventName + "'.");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event '" + eventName + "': " + eventValue.ToString(CultureInfo.InvariantCulture) + ".");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics progression event " + progressionStatus + " '" + progression01 + "'.");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log("GameAnalytics resource event " + flowType + ": " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency
                + " for " + itemType + "/" + itemId + ".");
        }
    }
}
