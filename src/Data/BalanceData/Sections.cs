using System;

namespace GalraLio.MyGym.Data.BalanceData
{
	public class TutorialBalance
	{
		/// <summary>
		/// Detailed analytics events are sent up to this level.
		/// </summary>
		public int levelForDetailAnalytics;
	}

	public class SocialBalance
	{
		/// <summary>
		/// FitBucks given once for connecting Facebook.
		/// </summary>
		public int facebookConnectReward;

		/// <summary>
		/// Player level from which the leaderboards open.
		/// </summary>
		public int leaderboardUnlockLevel;
	}

	public class ConstantsBalance
	{
		public int showRateUsLevel;
	}

	public class CostsBalance
	{
		/// <summary>
		/// FitBucks per coin when coins are bought with FitBucks.
		/// </summary>
		public float coinsToBucksRate;
	}

	public class GameCoreBalance
	{
		/// <summary>
		/// The game reloads when it comes back from a longer pause.
		/// </summary>
		public TimeSpan reloadGamePauseTime;
	}

	public class JuiceBarBalance
	{
		public SkipSettingsBalance juiceOrderSkipSettings;

		public SkipSettingsBalance fruitTreeSkipSettings;
	}

	public class NotificationsBalance
	{
		/// <summary>
		/// Days after the last session on which a come-back reminder is set.
		/// </summary>
		public int[] dailyActiveRemainderDays;
	}

	public class RoomsBalance
	{
		public SkipSettingsBalance unlockOrExpandSkipSettings;
	}

	public class AgencyBalance
	{
		public int startLevel;

		/// <summary>
		/// How long selling a sportsman through the agency takes.
		/// </summary>
		public TimeSpan sellTime;
	}

	public class AdvertisementBalance
	{
		/// <summary>
		/// The rewarded video placement of the TV box, and the level from which it shows.
		/// </summary>
		public string placementTVBox;

		public int enableOnTVLevel;
	}

	public class ShopBalance
	{
		public SkipSettingsBalance sportResourceItemSkipSettings;
	}
}
