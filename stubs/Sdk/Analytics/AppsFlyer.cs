// Stands in for the AppsFlyer SDK (global class AppsFlyer): events are logged through
// UnityEngine.Debug.Log, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    /// <summary>
    /// The key is ignored here; the AppsFlyer plugin keeps it as the developer key for its later
    /// tracking calls.
    /// </summary>
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void setGCMProjectNumber(string googleGCMNumber)
    {
    }

    public static void setCurrencyCode(string currencyCode)
    {
    }

    public static void setCustomerUserID(string customerUserID)
    {
        Debug.Log("AppsFlyer customer user id: " + customerUserID + ".");
    }

    public static void init(string devKey)
    {
        Debug.Log("AppsFlyer initialized (nothing is sent).");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string values = eventValues == null ? string.Empty : string.Join(", ", eventValues.Select(pair => pair.Key + ": " + pair.Value));
        Debug.Log("AppsFlyer event '" + eventName + "' {" + values + "}.");
    }
}
