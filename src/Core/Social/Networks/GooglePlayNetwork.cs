/*
 * Connects the game to Google Play Games. Initialization configures and activates the Play Games
 * platform, and login wraps the platform's callback-based Authenticate in an awaitable task. Score
 * and achievement reports go out only while the local user is authenticated. User data is read
 * from the platform after a login attempt succeeds.
 */
using System;
using System.Threading.Tasks;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace GalraLio.MyGym.Core.Social.Networks
{
	public class GooglePlayNetwork : AutoLoginSocialNetwork
	{
		public GooglePlayNetwork()
		{
		}
    
		public override SocialNetworkType Type
		{
			get
			{
				return SocialNetworkType.GooglePlay;
			}
		}
    
		public override bool SupportsScores
		{
			get
			{
				return true;
			}
		}

		public override bool SupportsAchievements
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Builds a default client configuration, initializes and activates the platform, and then
		/// reports success synchronously. This must run before any login or report call uses
		/// PlayGamesPlatform.Instance.
		/// </summary>
		protected override Task<bool> InitializeInternalAsync ()
		{
            var config = new PlayGamesClientConfiguration.Builder().Build();

            PlayGamesPlatform.InitializeInstance(config);
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
            return Task.FromResult(true);
		}

		protected override async Task<bool> TryLoginAsyncInternal(bool silentLogin)
		{
            var platform = PlayGamesPlatform.Instance;
            Debug.Log($"Try to login to Google Play, auth already: {platform.localUser.authenticated}, silent: {silentLogin}");
			if (platform.localUser.authenticated)
			{
				return true;
			}

			// The task completion source turns the Authenticate callback into an awaitable result,
			// so the method resumes with whatever success flag the callback delivers.
			var tcs = new TaskCompletionSource<bool>();

			platform.Authenticate (loginSuccess => tcs.SetResult (loginSuccess), silentLogin);

			return await tcs.Task;
		}

		public override void SignOut ()
		{
			PlayGamesPlatform.Instance.SignOut ();
		}
		
		public override async Task<UserData> GetUserDataAsync()
		{
			bool success = await TryLoginAsync();
			if (!success)
			{
				Debug.Log("GooglePlay: can not fetch user data - login failed");
				return null;
			}

			var platform = PlayGamesPlatform.Instance;
			return  new UserData(platform.GetUserId(), platform.GetUserDisplayName());
		}

		public override void ReportScore(long score, string leaderboardId)
		{
			var platform = PlayGamesPlatform.Instance;
			// A report made while the user is not authenticated is dropped without a log. A failed
			// submission is only logged, not retried, and the method returns before the result
			// arrives.
			if (platform.localUser.authenticated) 
			{
				platform.ReportScore (score, leaderboardId, result => 
				{
					if (!result) 
					{
						Debug.LogError (string.Format ("Failed to submit score {0} to leaderboard '{1}'.", score, leaderboardId));
					}
				});
			}
		}

		public override void ReportAchievement (string achievementId, float progressPercents)
		{
			var platform = PlayGamesPlatform.Instance;
			if (platform.localUser.authenticated) 
			{
				platform.ReportProgress(achievementId, progressPercents, result => 
				{
					if (!result) 
					{
						Debug.LogError (string.Format ("Failed to submit progress ({0}) for achievement '{1}'.", progressPercents, achievementId));
					}
				});
			}
		}
	}
}
