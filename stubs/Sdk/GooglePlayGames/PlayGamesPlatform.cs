// Stands in for the Google Play Games plugin (GooglePlayGames, .BasicApi; the 0.9/0.10 builder
// API). Sign-in is not rebuilt: Authenticate signs in the local user of this machine (see
// LocalAccount) and remembers it, so a later silent sign-in succeeds until SignOut. Scores and
// achievement progress are logged through Debug.Log and answered as accepted while signed in.
using System;
using GooglePlayGames.BasicApi;
using SdkStandIns;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesPlatform
    {
        private const string SignedInFlag = "googlePlaySignedIn";
        private static PlayGamesPlatform instance;

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();

        /// <summary>
        /// The configuration is ignored, and a new instance replaces the old one, so a sign-in held
        /// by an earlier Instance is no longer seen through localUser.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Unlike the plugin, this does not make the platform Social.Active; it only returns
        /// Instance.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback, bool silent)
        {
            if (!localUser.authenticated && (!silent || LocalAccount.GetFlag(SignedInFlag)))
            {
                localUser.authenticated = true;
                LocalAccount.SetFlag(SignedInFlag, true);
                Debug.Log("Google Play Games: signed in as local user " + LocalAccount.UserId + ".");
            }

            callback?.Invoke(localUser.authenticated);
        }

        public void SignOut()
        {
            localUser.authenticated = false;
            LocalAccount.SetFlag(SignedInFlag, false);
        }

        public string GetUserId()
        {
            return localUser.authenticated ? LocalAccount.UserId : null;
        }

        public string GetUserDisplayName()
        {
            return localUser.authenticated ? LocalAccount.DisplayName : null;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Google Play Games: score " + score + " for leaderboard '" + board + "' (not sent).");
            callback?.Invoke(localUser.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Google Play Games: progress " + progress + " for achievement '" + achievementID + "' (not sent).");
            callback?.Invoke(localUser.authenticated);
        }
    }
}
