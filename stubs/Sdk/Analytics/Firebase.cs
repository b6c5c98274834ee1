// Stands in for the Firebase SDK parts the game calls: Analytics (events are logged through
// UnityEngine.Debug.Log, nothing is sent), Instance ID (the token is one made on this machine and
// kept, see LocalAccount) and Storage (no storage is reachable: every download fails).
using System;
using System.Threading.Tasks;
using SdkStandIns;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("Firebase event '" + name + "'.");
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Debug.Log("Firebase event '" + name + "' {" + parameterName + ": " + parameterValue + "}.");
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Debug.Log("Firebase event '" + name + "' {" + parameterName + ": " + parameterValue + "}.");
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("Firebase user id: " + userId + ".");
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("Firebase user property " + name + ": " + property + ".");
        }
    }
}

namespace Firebase.InstanceId
{
    public class FirebaseInstanceId
    {
        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId DefaultInstance { get; } = new FirebaseInstanceId();

        public Task<string> GetTokenAsync()
        {
            return Task.FromResult(LocalAccount.PushToken);
        }
    }
}

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        private FirebaseStorage()
        {
        }

        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        public StorageReference GetReferenceFromUrl(string fullUrl)
        {
            return new StorageReference(fullUrl);
        }
    }

    public class StorageReference
    {
        private readonly string url;

        internal StorageReference(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// maxDownloadSizeBytes is ignored, as the task always fails; in Firebase a download fails
        /// only when the file is larger than this limit or cannot be reached.
        /// </summary>
        public Task<byte[]> GetBytesAsync(long maxDownloadSizeBytes)
        {
            return Task.FromException<byte[]>(new InvalidOperationException("Firebase Storage is not reachable: cannot download '" + url + "'."));
        }
    }
}
