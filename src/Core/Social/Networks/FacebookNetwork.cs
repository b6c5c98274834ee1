/*
 * Wraps the Facebook Unity SDK's callback-based API as a SocialNetwork whose operations return
 * tasks. Each SDK call is bridged through a TaskCompletionSource whose result the SDK callback
 * sets, so awaiting code resumes when the SDK answers. Login initializes the SDK lazily, then
 * checks an existing session's granted permissions, and asks the SDK to log in again only when a
 * requested permission is missing. User data is cached in a field after the first successful
 * fetch, while friend lists are requested on every call and parsed by a static helper. Several
 * failure paths also log the user out.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Facebook.Unity;
using FacebookResult = Facebook.Unity.IResult;
using GraphsResult = Facebook.Unity.IResult;
using System.Linq;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.Core.Social.Networks
{
    public class FacebookNetwork : SocialNetwork
    {
        /// <summary>
        /// Cached result of GetUserDataAsync; once set, later calls return it without making a
        /// request.
        /// </summary>
        private UserData userData;

        /// <summary>
        /// Read permissions passed to the SDK login; TryLoginAsync accepts an existing session only
        /// if every one of these is granted.
        /// </summary>
        private readonly string[] requestedPermissions = new[]
        {
            "user_friends", "public_profile"
        };

        public FacebookNetwork()
        {
        }

        public override SocialNetworkType Type => SocialNetworkType.Facebook;

        public override bool SupportsFriends => true;

        public override bool AutoLogin => false;

        protected override async Task<bool> InitializeInternalAsync()
        {
            if (FB.IsInitialized) return true;
            var tcs = new TaskCompletionSource<bool>();
            // The init callback reports FB.IsInitialized, so a failed initialization yields false
            // rather than an exception.
            FB.Init(() => tcs.SetResult(FB.IsInitialized));
            return await tcs.Task;
        }

        public override async Task<bool> NeedRelogin(IPlayerProfileManager profile)
        {
            // A live SDK session without the profile's wasFBConnected flag is ended and reported
            // as false; otherwise the result is whether the SDK session is still logged in.
            if (FB.IsLoggedIn && !profile.wasFBConnected)
            {
                FB.LogOut();
                return false;
            }

            return FB.IsLoggedIn;
        }

        private async Task<List<string>> FetchPermissions()
        {
            var tcs = new TaskCompletionSource<List<string>>();
            if (FB.IsLoggedIn)
            {
                // Each entry in "data" is read as a dictionary with "permission" and "status"
                // keys, and only entries whose status equals "granted" are kept; for example,
                // public_profile granted and user_friends declined gives ["public_profile"].
                FB.API("/me/permissions", HttpMethod.GET, res =>
                {
                    if (res.Error != null)
                    {
                        // An error ends the session and returns an empty list, which makes
                        // TryLoginAsync go on to a fresh login.
                        FB.LogOut();
                        tcs.SetResult(new List<string>());
                        return;
                    }

                    if (!res.Cancelled && res.ResultDictionary != null)
                    {
                        var grantedPermissions = new List<string>();
                        var items = res.ResultDictionary;
                        var permissions = (List<object>) items["data"];
                        foreach (Dictionary<string, object> data in permissions)
                        {
                            if (!data["status"].Equals("granted")) continue;
                            grantedPermissions.Add(data["permission"].ToString());
                        }

                        tcs.SetResult(grantedPermissions);
                    }
                    else
                    {
                        // On cancel or a missing dictionary, falls back to the permissions on the
                        // current access token, or an empty list if there is no token.
                        tcs.SetResult(AccessToken.CurrentAccessToken?.Permissions.ToList() ?? new List<string>());
                    }
                });
            }
            else
            {
                tcs.SetResult(new List<string>());
            }

            return await tcs.Task;
        }

        protected override async Task<bool> TryLoginAsync()
        {
            Debug.LogWarning("Facebook: trying to login");
            // A failed initialization throws rather than returning false.
            if (!FB.IsInitialized && !await InitializeAsync())
                throw new Exception("Facebook: Could not login, initializtion failed");

            if (FB.IsLoggedIn)
            {
                var fetchedPermissions = await FetchPermissions();
                // Returns early only if every requested permission was fetched; a missing one, or
                // an empty list, goes on to a new login request.
                if (requestedPermissions.All(permission => fetchedPermissions.Contains(permission)))
                {
                    Debug.LogWarning("Facebook: all permissions are correct");
                    return true;
                }
            }

            var tcs = new TaskCompletionSource<bool>();

            // A result with no error but no logged-in session counts as a cancel; both that case
            // and an error end the session and give false.
            FB.LogInWithReadPermissions(requestedPermissions, res =>
            {
                if (res.Error != null)
                {
                    Debug.LogError(string.Format("Facebook: Error Response: {0}\n", res.Error));
                    FB.LogOut();
                    tcs.SetResult(false);
                }
                else if (!FB.IsLoggedIn)
                {
                    Debug.Log("Facebook: Login canceled by Player.");
                    FB.LogOut();
                    tcs.SetResult(false);
                }
                else
                {
                    Debug.Log("Facebook: Logged in.");
                    tcs.SetResult(true);
                }
            });

            return await tcs.Task;
        }

        public override async Task<UserData> GetUserDataAsync()
        {
            if (userData != null) return userData;
            // A failed login throws, whereas a failed request below returns null instead.
            if (!FB.IsLoggedIn && !await TryLoginAsync())
                throw new Exception("Facebook: Could not fetch user data, login failed");

            var tcs = new TaskCompletionSource<UserData>();

            FB.API("/me?fields=id,name", HttpMethod.GET, result =>
            {
                if (result != null && result.Error == null && !result.Cancelled && result.ResultDictionary != null)
                {
                    Debug.LogFormat("Facebook: Got information about me.");
                    var items = result.ResultDictionary;
                    // The response must contain "id"; "name" is optional.
                    userData = new UserData(items["id"].ToString());
                    if (items.ContainsKey("name")) userData.name = items["name"].ToString();
                    tcs.SetResult(userData);
                }
                else
                {
                    Debug.LogError(string.Format("Facebook: 'GET /me' request failed: {0}.", result?.Error));
                    // The null result is set before LogOut, so awaiting code sees null for any
                    // failed, cancelled or empty response.
                    tcs.SetResult(null);
                    FB.LogOut();
                }
            });

            return await tcs.Task;
        }

        public override async Task<UserData[]> GetFriends()
        {
            // Logs in first if needed and throws when that fails.
            if (!FB.IsLoggedIn && !await TryLoginAsync())
                throw new Exception("Facebook: Could not fetch friends, login error");

            var tcs = new TaskCompletionSource<UserData[]>();
            FB.API(
                "me/friends?fields=id,name",
                HttpMethod.GET,
                result => tcs.SetResult(ProcessFriendsResponse(result))
            );

            return await tcs.Task;
        }

        public override void SignOut()
        {
            FB.LogOut();
        }

        [Pure]
        private static UserData[] ProcessFriendsResponse(GraphsResult result)
        {
            // Every failure path returns this zero-length array rather than null.
            var emptyResult = new UserData[0];
            if (result == null || result.Cancelled || result.ResultDictionary == null)
            {
                Debug.LogError(string.Format("Facebook: 'GET /me/friends' request failed: {0}.", result?.Error));
                return emptyResult;
            }

            if (!result.ResultDictionary.ContainsKey("data"))
            {
                Debug.LogError(string.Format("Facebook: 'GET /me/friends' response doesn't contained data: Data available: {0}.", result.ResultDictionary));
                return emptyResult;
            }

            // The "data" value must be a non-empty sequence; the cast that follows then expects a
            // List<object> of dictionaries that each contain "id" and "name".
            if (!(result.ResultDictionary["data"] is IEnumerable<object> items) || !items.Any()) return emptyResult;
            return ((List<object>) items)
                .Cast<Dictionary<string, object>>()
                .Select(i => new UserData(i["id"].ToString(), i["name"].ToString()))
                .ToArray();
        }
    }
}
