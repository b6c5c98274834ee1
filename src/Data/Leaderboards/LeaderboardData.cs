using GalraLio.MyGym.Core.Network;

namespace GalraLio.MyGym.Data.Leaderboards
{
	/// <summary>
	/// A page of a leaderboard as the server answered it.
	/// </summary>
	public class LeaderboardData
	{
		/// <summary>The player has no social profile, so no board can be shown.</summary>
		public bool notConnectedToLeaderboard;

		public LeaderboardRecord[] records = new LeaderboardRecord[0];

		/// <summary>The player's own row; null when the player has none on this board.</summary>
		public LeaderboardRecord myRecord;

		/// <summary>The place of the page's first row (1 is the top).</summary>
		public int firstIndex;

		public bool hasMoreRecords;

		public bool isFriendsOnly;
	}
}
