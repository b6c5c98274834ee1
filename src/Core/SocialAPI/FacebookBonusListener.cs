/*
 * Grants a one-time currency reward the first time a Facebook login succeeds while the game is in
 * main mode. Initialize subscribes to the social network state signal. That subscription lasts
 * until the game mode context is removed, when both listeners unsubscribe. On a qualifying event
 * the reward is given and the wasFBConnected flag is set. A save is then requested for this frame,
 * and an analytics event records the player's level and the connection source.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.SocialAPI;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.Utils;

namespace GalraLio.MyGym.Core.SocialAPI
{
	public class FacebookBonusListener
	{
		#region Injection

		[Inject]
		public SocialNetworkStateChanged SocialNetworkStateChanged { get; set; }

		[Inject]
		public GameModeContextRemoved GameModeContextRemoved { get; set; }

		[Inject]
		public Game Game { get; set; }

		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }

		[Inject]
		public ISocialManager SocialManager { get; set; }

		[Inject]
		public IAnalytics Analytics { get; set; }

		[Inject]
		public IRewarder Rewarder { get; set; }

		[Inject]
		public SaveRequested SaveRequested { get; set; }

		#endregion Injection

		public void Initialize()
		{
			SocialNetworkStateChanged.AddListener(OnNetworkStateChanged);
			GameModeContextRemoved.AddListener(OnGameModeContextRemoved);
		}

		private void OnGameModeContextRemoved()
		{
			// The null-conditional calls skip a signal property that is null.
			SocialNetworkStateChanged?.RemoveListener(OnNetworkStateChanged);
			GameModeContextRemoved?.RemoveListener(OnGameModeContextRemoved);
		}

		private void OnNetworkStateChanged(NetworkType networkType, LoginResult loginResult)
		{
			if (!Game.IsInMainMode)
				return;

			// This persisted profile flag is what keeps the reward to one grant per player.
			if (PlayerProfile.wasFBConnected)
				return;

			if (networkType != NetworkType.Facebook || loginResult != LoginResult.OK)
				return;

			var facebookReward = DataTables.instance.balanceData.Social.facebookConnectReward;
			Rewarder.GiveReward(new CurrencyReward(facebookReward.Of<FitBucks>(), new MoneyInfo("Facebook", "Connection")));

			// Setting the flag and saving at once means the reward is not granted again after a
			// restart.
			PlayerProfile.wasFBConnected = true;
			SaveRequested.Dispatch(SaveType.OnThisFrame);

			Analytics.GameEvent("Connect to Facebook", 
				new GameEventParam("Level", PlayerProfile.level),
				new GameEventParam("From", SocialManager.GetNetwork(NetworkType.Facebook).ConnectionSource.ToString()));
		}
	}
}
