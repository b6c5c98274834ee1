// Stands in for Soomla Traceback (Soomla.Traceback): initialization is logged through
// UnityEngine.Debug.Log, nothing is sent.
using UnityEngine;

namespace Soomla.Traceback
{
    public static class SoomlaTraceback
    {
        public static void Initialize(string appKey, string userId)
        {
            Debug.Log("Soomla Traceback initialized for user " + userId + " (nothing is sent).");
        }
    }
}
