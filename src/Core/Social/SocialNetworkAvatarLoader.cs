/*
 * Defines per-network avatar loaders that turn a user id into a Texture2D through a Task. Each
 * loader reports failure by completing its task with null rather than faulting it, so callers must
 * null-check the texture. The Facebook loader wraps the Graph API callback in a Task. The Google
 * Play loader chains two BestHTTP requests, first profile JSON and then the image. The Game Center
 * loader returns a task that is already complete.
 */
using System;
using System.Threading.Tasks;
using BestHTTP;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GalraLio.MyGym.Core.Social
{
    /// <summary>
    /// Type lets a caller pick the loader that matches a SocialNetworkType.
    /// </summary>
    public abstract class SocialNetworkAvatarLoader
    {
        public abstract SocialNetworkType Type { get; }
        public abstract Task<Texture2D> GetAvatar(string userId);
    }

    public class FacebookAvatarLoader : SocialNetworkAvatarLoader
    {
        public override SocialNetworkType Type
        {
            get { return SocialNetworkType.Facebook; }
        }

        public override Task<Texture2D> GetAvatar(string userId)
        {
            // The TaskCompletionSource bridges the callback-based FB.API call to a Task; each
            // branch of the callback completes it exactly once.
            TaskCompletionSource<Texture2D> tcs = new TaskCompletionSource<Texture2D>();
            Facebook.Unity.FB.API(
                string.Format("/{0}/picture?type={1}", userId, "large"),
                Facebook.Unity.HttpMethod.GET, delegate(Facebook.Unity.IGraphResult result)
                {
                    if (result != null && !result.Cancelled && result.Texture != null)
                    {
                        tcs.SetResult(result.Texture);
                    }
                    else
                    {
                        // On a null result, a cancellation or a missing texture, the error is
                        // logged and the task still completes with null.
                        Debug.LogError(string.Format("Facebook: 'GET /user/picture' request failed: {0}.", result == null ? String.Empty : result.Error));
                        tcs.SetResult(null);
                    }

                }
            );

            return tcs.Task;
        }
    }

    public class GooglePlayAvatarLoader : SocialNetworkAvatarLoader
    {
        private const string apiKey = "YOUR_GOOGLE_API_KEY";

        public override SocialNetworkType Type
        {
            get { return SocialNetworkType.GooglePlay; }
        }

        public override Task<Texture2D> GetAvatar(string userId)
        {
            string url = string.Format("https://www.googleapis.com/plus/v1/people/{0}?fields=image&key={1}", userId, apiKey);

            TaskCompletionSource<Texture2D> tcs = new TaskCompletionSource<Texture2D>();
            new HTTPRequest(new Uri(url), (originalRequest, response) =>
            {
                // A null response means no reply arrived, so the avatar is null.
                if (response == null)
                {
                    tcs.SetResult(null);
                    return;
                }
                JObject result;
                try
                {
                    // Malformed JSON ends with a null avatar instead of an exception escaping the
                    // callback.
                    result = JObject.Parse(response.DataAsText);
                }
                catch (Newtonsoft.Json.JsonReaderException)
                {
                    tcs.SetResult(null);
                    return;
                }
                // Null-conditional indexing makes a missing image object yield null instead of
                // throwing.
                JToken photoUrl = result?["image"]?["url"];
                var isDefault = result?["image"]?["isDefault"]?.ToString() == "true";
                if (isDefault || photoUrl == null)
                {
                    tcs.SetResult(null);
                    return;
                }

                // The image url is requested with its size raised, for example
                // '...photo.jpg?sz=50' becomes '...photo.jpg?sz=100'; a url without that exact
                // text is used unchanged.
                new HTTPRequest(new Uri(photoUrl.ToString().Replace("?sz=50", "?sz=100")), (o, r) =>
                {
                    // The outer task completes only here, after the second request; a null
                    // response gives a null texture.
                    tcs.SetResult(r?.DataAsTexture2D);
                })
                    .Send();
            }).Send();

            return tcs.Task;
        }
    }

    public class GameCenterAvatarLoader : SocialNetworkAvatarLoader
    {
        public override SocialNetworkType Type
        {
            get { return SocialNetworkType.GameCenter; }
        }

        public override Task<Texture2D> GetAvatar(string userId)
        {
            // Completes immediately with no avatar.
            return Task.FromResult<Texture2D>(null);
        }
    }
}
