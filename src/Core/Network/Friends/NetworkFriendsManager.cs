/*
 * Keeps a cached list of players built from the server's friend list plus its possible-friends
 * records, and broadcasts copies of it through SocialFriendsUpdated. Initialize subscribes to
 * FriendsExpired and runs a first fetch. Whenever the possible-friends call succeeds, the fetch
 * schedules the next FriendsExpired at NextRefreshTime, so refreshes repeat on their own. Follow
 * and Unfollow call the server, set the player's Type on success, refetch the list and dispatch
 * FollowerChanged.
 */
using System;
using GalraLio.MyGym.Core.Network.Requests.Social;
using GalraLio.MyGym.Core.Social;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Strange.Entities;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange;

namespace GalraLio.MyGym.Core.Network.Friends
{
    public class NetworkFriendsManager : IFriendsManager
	{
		[Inject]
		public ISocialManager SocialManager { get; set; }

		[Inject]
		public IServerApi ServerApi { get; set; }

		[Inject]
		public SocialNetworkStateChanged SocialNetworkStateChanged { get; set; }

		[Inject]
		public SocialFriendsUpdated SocialFriendsUpdated { get; set; }

		[Inject]
		public FollowerChanged FollowerChanged { get; set; }

		[Inject]
		public FriendsExpired FriendsExpired { get; set; }

		[Inject("Global")]
		public SignalScheduler SignalScheduler { get; set; }

		[Inject("Global")]
		public ICoroutineProvider Coroutiner { get; set; }

		[Inject]
		public AvatarLoader AvatarLoader { get; set; }

		[Inject]
		public Constraints Constraints { get; set; }

		public DateTime NextRefreshTime { get; private set; }

		public List<Player> Friends => cachedFriends.ToList();

        /// <summary>
        /// Gives -1 only when cachedFriends is null; the field starts as an empty list and every
        /// refresh assigns a list, so the usual result is 0 or more.
        /// </summary>
        public int TotalFollowers => cachedFriends?.Count(player => player.Type == PlayerType.Followee) ?? -1;
        /// <summary>
        /// Unlike TotalFollowers this has no null check; with FollowersLimit 10 and 10 Followee
        /// entries it returns false.
        /// </summary>
        public bool CanAddMoreFollowers => cachedFriends.Count(player => player.Type == PlayerType.Followee) < Constraints.FollowersLimit;

        private List<Player> cachedFriends = new List<Player>();

		public void Initialize()
		{
			FriendsExpired.AddListener(() => RefreshFriendsFromServer());
			RefreshFriendsFromServer();
		}

		public void FriendsRequested()
		{
			// An empty cache starts a server fetch, which dispatches SocialFriendsUpdated itself
			// once it finishes.
			if (cachedFriends.Any())
			{
				SocialFriendsUpdated.Dispatch(cachedFriends.ToList());
			}
			else
			{
				RefreshFriendsFromServer();
			}
		}

		/// <summary>
		/// Declared async void, so callers cannot await it; a failed response leaves the player
		/// unchanged and dispatches nothing.
		/// </summary>
		public async void Follow(Player player)
		{
			var response = await ServerApi.FollowAsync(player.ProfileId);

			if (response.IsOk)
			{
				// Type is set on the caller's instance, while the refetch replaces the cache with
				// new Player objects.
				player.Type = PlayerType.Followee;
				RefreshFriendsFromServer();
                FollowerChanged.Dispatch(player);
            }
        }

		public async Task Unfollow(Player player)
		{
			// The player leaves the cache before the server call, and stays out even if the call
			// fails, until the next refresh rebuilds the list.
			cachedFriends.Remove(player);

			var response = await ServerApi.UnfollowAsync(player.ProfileId);

			if (response.IsOk)
			{
				player.Type = PlayerType.Stranger;
				RefreshFriendsFromServer();
				FollowerChanged.Dispatch(player);
			}
        }

		/// <summary>
		/// The returned tuple is the friends response, not the merged list with possible friends.
		/// </summary>
		public async Task<(GetFriendsStatus Status, FriendInfo[] Friends)> RefreshFriendsFromServer()
		{
			Debug.Log("Refreshing friends...");

			var response = await ServerApi.GetFriendsAsync(silentErrors: true);

			// A null Friends array gives an empty list, so the cache is never null after this
			// line.
			cachedFriends = response.Friends?.Select(info => new Player(info)).ToList() ?? new List<Player>();

			var possibleFriendsResult = await ServerApi.GetPossibleFriendsAsync();

			if (possibleFriendsResult.IsOk)
			{
				cachedFriends.AddRange(possibleFriendsResult.Result.records.Select(info => new Player(info)).ToList());

				// Sets a floor of 30 seconds: secondsTillExpire 10 becomes 30, plus 2 gives a
				// refresh 32 seconds from now.
				var duration = Mathf.Max(30, possibleFriendsResult.Result.secondsTillExpire);

				NextRefreshTime = DateTime.UtcNow + TimeSpan.FromSeconds(duration + 2); // two seconds for eventual clock differences

				SignalScheduler.Schedule<FriendsExpired>(NextRefreshTime, true);
			}

			foreach (var player in cachedFriends)
			{
				AvatarLoader.RefreshAvatarFor(player);
			}

			// Listeners get a copy, so changing it does not alter the cache.
			SocialFriendsUpdated.Dispatch(cachedFriends.ToList());

			return response;
		}
	}
}
