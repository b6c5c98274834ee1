using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.Data.Leaderboards
{
	/// <summary>
	/// The game server's leaderboards. They open at a player level (balance data); a requested
	/// page arrives through LeaderboardUpdatedSignal, null when it could not be fetched.
	/// </summary>
	[Implements]
	public class Leaderboards
	{
		[Inject] public IServerApi ServerApi { get; set; }
		[Inject] public IPlayerProfileManager PlayerProfile { get; set; }
		[Inject] public LeaderboardUpdatedSignal LeaderboardUpdatedSignal { get; set; }

		public int UnlockLevel => DataTables.instance.balanceData.Social.leaderboardUnlockLevel;

		public bool IsLocked => PlayerProfile.level < UnlockLevel;

		/// <summary>
		/// Asks for the page of the board starting at the given place (1 is the top), of everyone
		/// or of the player's friends only.
		/// </summary>
		public async void RequestLeaderboard(int firstPlace, bool friendsOnly, string leaderboardId)
		{
			var response = await ServerApi.GetLeaderboardAsync(firstPlace, friendsOnly, leaderboardId);

			if (!response.HasGenericErrors && response.Status == GetLeaderboardStatus.NoSocialProfile)
			{
				LeaderboardUpdatedSignal.Dispatch(new LeaderboardData { notConnectedToLeaderboard = true });
				return;
			}

			if (!response.IsOk || response.Result == null)
			{
				LeaderboardUpdatedSignal.Dispatch(null);
				return;
			}

			var records = response.Result.records ?? new LeaderboardRecord[0];
			LeaderboardUpdatedSignal.Dispatch(new LeaderboardData
			{
				records = records,
				myRecord = response.Result.myRecord,
				// The server's numbering of the page wins over the place asked for.
				firstIndex = records.Length > 0 && records[0] != null ? records[0].index : firstPlace,
				hasMoreRecords = response.Result.hasMoreRecords,
				isFriendsOnly = friendsOnly
			});
		}
	}
}
