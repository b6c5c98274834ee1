using strange.extensions.signal.impl;
using GalraLio.MyGym.Data.Leaderboards;

namespace GalraLio.MyGym.Core.Strange.Signals
{
	/// <summary>
	/// A requested leaderboard page arrived; null when it could not be fetched.
	/// </summary>
	[Implements]
	public class LeaderboardUpdatedSignal : Signal<LeaderboardData>
	{
	}
}
