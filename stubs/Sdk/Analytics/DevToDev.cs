// Stands in for the devtodev analytics SDK (DevToDev): events are logged through
// UnityEngine.Debug.Log, nothing is sent. Push notifications are not rebuilt: the push handlers
// are kept but never called, as no push service is reachable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace DevToDev
{
    public enum AccrualType
    {
        Earned,
        Purchased
    }

    public static class TutorialState
    {
        public const int Start = -1;
        public const int Finish = -2;
    }

    public class CustomEventParams
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, double value)
        {
            values[key] = value;
        }

        public void AddParam(string key, int value)
        {
            values[key] = value;
        }

        public void AddParam(string key, long value)
        {
            values[key] = value;
        }

        public void AddParam(string key, string value)
        {
            values[key] = value;
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", values.Select(pair => pair.Key + ": " + Convert.ToString(pair.Value, CultureInfo.InvariantCulture))) + "}";
        }
    }

    public class PushMessage
    {
        public string ActionType { get; internal set; }

        public string ActionString { get; internal set; }
    }

    public class ActionButton
    {
    }

    public static class PushManager
    {
        public static bool PushNotificationsEnabled { get; set; }

        public static Action<string> PushTokenReceived { get; set; }

        public static Action<string> PushTokenFailed { get; set; }

        public static Action<IDictionary<string, string>> PushReceived { get; set; }

        public static Action<PushMessage, ActionButton> PushOpened { get; set; }
    }

    public static class Analytics
    {
        /// <summary>
        /// A fixed text here rather than the version number the devtodev SDK reports.
        /// </summary>
        public static string SDKVersion => "stand-in";

        /// <summary>
        /// Only stored here; the SDK also ties later events to this id, while this stub leaves it
        /// out of every logged line.
        /// </summary>
        public static string UserId { get; set; }

        public static void Initialize(string androidAppKey, string androidSecretKey)
        {
            Debug.Log("devtodev initialized (nothing is sent).");
        }

        public static void CustomEvent(string eventName)
        {
            Debug.Log("devtodev event '" + eventName + "'.");
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Debug.Log("devtodev event '" + eventName + "' " + eventParams + ".");
        }

        public static void LevelUp(int level)
        {
            Debug.Log("devtodev level up: " + level + ".");
        }

        public static void Tutorial(int state)
        {
            Debug.Log("devtodev tutorial step: " + state + ".");
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            Debug.Log("devtodev currency accrual: " + amount + " " + currencyName + " (" + accrualType + ").");
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Debug.Log("devtodev in-app purchase: " + purchaseAmount + " x " + purchaseId + " (" + purchaseType + ") for " + purchasePrice + " "
                + purchaseCurrency + ".");
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Debug.Log("devtodev real payment " + paymentId + ": " + inAppPrice.ToString(CultureInfo.InvariantCulture) + " " + inAppCurrencyISOCode
                + " for " + inAppName + ".");
        }
    }
}
