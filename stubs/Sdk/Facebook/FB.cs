// Stands in for the Facebook SDK (Facebook.Unity). Sign-in is not rebuilt: Init succeeds at once,
// and a login signs in the local user of this machine (see LocalAccount) with the permissions asked
// for; the sign-in is kept with that user, as the SDK keeps its token on the device, until LogOut.
// Graph requests: "me" answers that local user's id and name, "me/friends" an empty list
// ({"data": []}), any other request an error. App events and purchases are logged through
// Debug.Log; nothing is sent. Callbacks run at once.
using System.Collections.Generic;
using System.Linq;
using SdkStandIns;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// Only GET exists here; the SDK's HttpMethod also has POST and DELETE.
    /// </summary>
    public enum HttpMethod
    {
        GET,
    }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public class AccessToken
    {
        internal AccessToken(IEnumerable<string> permissions)
        {
            Permissions = permissions.ToList();
        }

        // Kept with the local user: a login lasts into the next runs until LogOut.
        public static AccessToken CurrentAccessToken
        {
            get
            {
                string granted = LocalAccount.GetValue("facebookPermissions");
                return granted == null ? null : new AccessToken(granted.Split(',', System.StringSplitOptions.RemoveEmptyEntries));
            }
            internal set { LocalAccount.SetValue("facebookPermissions", value == null ? null : string.Join(",", value.Permissions)); }
        }

        public IEnumerable<string> Permissions { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Any Facebook app id setting plays no part here, and onInitComplete runs within the call,
        /// even on a repeated Init; the SDK answers asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                Debug.Log("Facebook SDK initialized (sign-in is local to this machine).");
            }

            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated (nothing is sent).");
        }

        /// <summary>
        /// No dialog is shown, so the result is never cancelled and holds no error, and every
        /// permission asked for counts as granted.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> granted = (permissions ?? Enumerable.Empty<string>()).ToList();
            AccessToken.CurrentAccessToken = new AccessToken(granted);
            Debug.Log("Facebook: signed in as local user " + LocalAccount.UserId + ".");
            callback?.Invoke(new Result(null, false, new Dictionary<string, object>
            {
                { "user_id", LocalAccount.UserId },
                { "granted_permissions", granted.Cast<object>().ToList() }
            }));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// formData is ignored, and the answer comes within the call; the SDK sends the request and
        /// answers later.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            callback?.Invoke(AnswerGraph(query, method));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook app event '" + logEvent + "'" + (valueToSum.HasValue ? ", value " + valueToSum.Value : string.Empty)
                + Result.Describe(parameters) + " (not sent).");
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook purchase " + logPurchase + " " + currency + Result.Describe(parameters) + " (not sent).");
        }

        private static Result AnswerGraph(string query, HttpMethod method)
        {
            string path = (query ?? string.Empty).Split('?')[0].Trim('/');
            if (!IsLoggedIn)
            {
                return new Result("Not logged in.", false, null);
            }

            if (method == HttpMethod.GET && path == "me")
            {
                return new Result(null, false, new Dictionary<string, object>
                {
                    { "id", LocalAccount.UserId },
                    { "name", LocalAccount.DisplayName }
                });
            }

            if (method == HttpMethod.GET && path == "me/friends")
            {
                return new Result(null, false, new Dictionary<string, object> { { "data", new List<object>() } });
            }

            return new Result("Graph request '" + query + "' is not available: the Graph API is not reachable from this machine.", false, null);
        }

        private sealed class Result : IGraphResult, ILoginResult
        {
            public Result(string error, bool cancelled, IDictionary<string, object> resultDictionary)
            {
                Error = error;
                Cancelled = cancelled;
                ResultDictionary = resultDictionary;
            }

            public string Error { get; }

            public IDictionary<string, object> ResultDictionary { get; }

            public bool Cancelled { get; }

            /// <summary>
            /// Always null here; in the SDK this holds the image when a Graph request answers with
            /// a picture.
            /// </summary>
            public Texture2D Texture => null;

            public static string Describe(IDictionary<string, object> values)
            {
                return values == null || values.Count == 0
                    ? string.Empty
                    : " {" + string.Join(", ", values.Select(pair => pair.Key + ": " + pair.Value)) + "}";
            }

            public override string ToString()
            {
                return Error != null ? "error: " + Error : Cancelled ? "cancelled" : "ok" + Describe(ResultDictionary);
            }
        }
    }
}
