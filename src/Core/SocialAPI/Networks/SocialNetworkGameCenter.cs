/*
 * Provides the ISocialNetwork contract for Game Center with placeholder behaviour. It always
 * reports Unavailable and returns no self data. Login, friend and avatar requests report failure
 * through their callbacks immediately. Logout and invites only log a warning. Sharing, scores and
 * achievements do nothing.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GalraLio.MyGym.Core.SocialAPI.Networks
{
	public class SocialNetworkGameCenter : strange.extensions.mediation.impl.View, ISocialNetwork
	{
		#region Strange injection
		[Inject]
		public SocialNetworkStateChanged SocialNetworkStateChanged { get; set; }
		#endregion

		public NetworkType NetworkType => NetworkType.GameCenter;
		/// <summary>
		/// These flags are combined bitwise, so callers test each feature separately.
		/// </summary>
		public NetworkFeatures SupportedFeatures => NetworkFeatures.SupportsAchievements | NetworkFeatures.SupportsScores | NetworkFeatures.SupportsAllAchievementsReset;
		public ConnectionSource ConnectionSource { get; private set; }

		NetworkState ISocialNetwork.GetNetworkState()
		{
			return NetworkState.Unavailable;
		}

		void ISocialNetwork.Initialize()
		{
		}

		/// <summary>
		/// The callback runs synchronously, before TryLogin returns.
		/// </summary>
		void ISocialNetwork.TryLogin(OnLoginComplete onComplete, ConnectionSource source)
		{
			onComplete(NetworkType, LoginResult.Failed);
		}

		void ISocialNetwork.Logout()
		{
			Debug.LogWarning("You can't log out of GameCenter.");
		}

		public void Share(SocialPost post)
		{
		}

		UserData ISocialNetwork.GetSelfUserData()
		{
			return null;
		}

		void ISocialNetwork.GetFriends(OnGetFriendsComplete onComplete)
		{
			// Failure is reported as false with a null list, the same shape the Facebook network
			// uses on failure.
			onComplete(NetworkType, false, null);
		}

		void ISocialNetwork.GetAvatarPicture(string userId, OnGetFriendAvatarImageComplete onComplete)
		{
			onComplete(NetworkType, null);
		}

		void ISocialNetwork.ShowInviteDialog()
		{
			Debug.LogWarning("GameCenter doesn't support invites.");
		}

		void ISocialNetwork.ReportAchievement(string achievementId, float progressPercents)
		{
		}

		void ShowAchievementsWindow()
		{
		}
		void ISocialNetwork.ResetAllAchievements()
		{
		}

		void ISocialNetwork.ReportScore(long score, string leaderboardId)
		{
		}

		void ISocialNetwork.ShowLeaderboardWindow(TimeScope timeScope)
		{
		}
	}
}
