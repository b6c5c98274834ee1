// Stands in for Fabric Crashlytics (Fabric.Crashlytics.Crashlytics). Nothing is reported anywhere:
// log lines, keys and the user id are written to the console through UnityEngine.Debug.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message)
        {
            Debug.Log("[Crashlytics] " + message);
        }

        public static void SetKeyValue(string key, string value)
        {
            Debug.Log("[Crashlytics] " + key + " = " + value);
        }

        public static void SetUserIdentifier(string identifier)
        {
            Debug.Log("[Crashlytics] user " + identifier);
        }
    }
}
