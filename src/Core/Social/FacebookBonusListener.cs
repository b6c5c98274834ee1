/*
 * Gives a one-time FitBucks reward when Facebook login first reaches the logged-in-and-synced
 * state during main game mode. Initialize subscribes to two signals, and the listener unsubscribes
 * itself once the game mode context is removed, so Initialize must run after injection for each
 * context.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.Utils;
using UnityEngine;
using Game = GalraLio.MyGym.Logic.Core.Game;

namespace GalraLio.MyGym.Core.Social 
{
	public class FacebookBonusListener
	{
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

		public void Initialize()
		{
			SocialNetworkStateChanged.AddListener(OnNetworkStateChanged);
			GameModeContextRemoved.AddListener(OnGameModeContextRemoved);
		}

		private void OnGameModeContextRemoved()
		{
			SocialNetworkStateChanged?.RemoveListener(OnNetworkStateChanged);
			GameModeContextRemoved?.RemoveListener(OnGameModeContextRemoved);
		}

		private void OnNetworkStateChanged(SocialNetworkType socialNetworkType, SocialNetworkState loginResult) 
		{
			// Network changes outside main mode are ignored and do not use up the bonus.
			if (!Game.IsInMainMode)
				return;
			
			// The profile flag keeps the reward one-time; other networks, and states short of
			// logged in and synced, are skipped.
			if (PlayerProfile.wasFBConnected 
					|| socialNetworkType != SocialNetworkType.Facebook 
					|| loginResult != SocialNetworkState.LoggedInAndSynced) 
				return;

			int amount = DataTables.instance.balanceData.Social.facebookConnectReward;
			Rewarder.GiveReward(new CurrencyReward(
				CurrencyExt.Of<FitBucks>(amount),
				new MoneyInfo("Facebook", "Connection"),
				isInApp: false));
			
			// The flag is set before the save is dispatched with SaveType.OnThisFrame, so that
			// save sees it.
			PlayerProfile.wasFBConnected = true;

			SaveRequested.Dispatch(SaveType.OnThisFrame);
			
			Analytics.GameEvent("Connect to Facebook", new GameEventParam("Level", PlayerProfile.level));
		}
	}
}
