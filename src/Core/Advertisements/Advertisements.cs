/*
 * Front for two ad networks, kept as a Unity component with a static instance. Start subscribes to
 * game-state changes and creates an Appodeal network for rewarded videos and interstitials, plus a
 * Unity Ads network used for promos, injecting dependencies into both. Init must then supply the
 * saved counters; until it does, and after a reload clears them, rewarded videos count as
 * unavailable and the period countdown is idle. Entering the Game state starts a coroutine that
 * polls both networks each second, and Reloading stops it. Rewarded views are capped per timed
 * period, and interstitials wait for a cooldown and are blocked for payers.
 */
using System;
using System.Collections;
using strange.extensions.injector.api;
using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Analytics;
using UnityEngine;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Core.Advertisements.Networks;
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View;
using UnityEngine.Advertisements;
using GalraLio.MyGym.Logic.Tutorial;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Advertisements
{
	public sealed class Advertisements : strange.extensions.mediation.impl.View
	{

		#region Injections
		[Inject]
		public IInjectionBinder Binder { get; set; }

		[Inject]
		public SwitchGameState SwitchGameState { get; set; }

		[Inject]
		public IAnalytics Analytics { get; set; }

		[Inject]
		public ITutorialStateProvider TutorialStateProvider { get; set; }

		[Inject]
		public IDateTime DateTime { get; set; }

		#endregion

		/// <summary>
		/// Only the first instance to wake is stored; later instances leave it unchanged.
		/// </summary>
		public static Advertisements instance { get; private set; }

		/// <summary>
		/// Returns the live object, so callers see the counters as Update and OnVideoWatched change
		/// them.
		/// </summary>
		public AdvertisementsData data
		{
			get { return advertisementData; }
		}

		public string videoAdvertisementsZoneId;
		/// <summary>
		/// Raised when rewarded availability may have changed: when a period restarts, and when a
		/// watched video reaches the limit.
		/// </summary>
		public Action UpdateAdverticementEnabled_Callback;

		IAdvertisementNetwork currentNetwork;
		IPromoAdsNetwork currentPromoNetwork;

		const float cPeriodSeconds = 1 * 60 * 60; // 1 hour

		/// <summary>
		/// Null until Init, and null again after a reload; the countdown and counting both need it.
		/// </summary>
		AdvertisementsData advertisementData;

		/// <summary>
		/// Any positive value switches rewarded limits to the payer values and blocks
		/// interstitials.
		/// </summary>
		int inAppsCount;
		int curLevel;

		protected override void Awake()
		{
			base.Awake();
			if (instance == null)
			{
				instance = this;
			}
		}

		protected override void Start()
		{
			base.Start();

			SwitchGameState.AddListener(OnSwitchGameState);

			// Networks are built only once, so a second Start keeps the existing ones and their
			// event subscriptions.
			if (currentNetwork == null)
			{
				currentNetwork = new AppodealScript();

				if (currentNetwork != null)
				{
					Binder.injector.Inject(currentNetwork, false);
					// The Appodeal network calls this in ShowInterstitial, so no interstitial is
					// shown while a tutorial runs.
					currentNetwork.IsInterstitialAllowedProvider = () => !TutorialStateProvider.IsAnyTutorialRunning;
					currentNetwork.onRewardedVideoWatched += OnVideoWatched;
				}

				// The time comes from the injected clock, so the first interstitial is held back
				// for 120 seconds after Start.
				nextTimeInterstitialShouldBeShown = DateTime.UtcNow + TimeSpan.FromSeconds(120);
			}

			if (currentPromoNetwork == null)
			{
				currentPromoNetwork = new UnityAdsScript();
				Binder.injector.Inject(currentPromoNetwork, false);
			}
		}

		IEnumerator advertisementsUpdateJob;

		void OnSwitchGameState(GameState state)
		{
			if (state == GameState.Reloading)
			{
				DoReset();
			}
			else if (state == GameState.Game)
			{
				// A second switch to Game does not start a second polling loop while the field
				// holds one.
				if (advertisementsUpdateJob == null)
				{
					advertisementsUpdateJob = AdvertisementsUpdate();
					StartCoroutine(advertisementsUpdateJob);
				}
			}
		}

		void DoReset()
		{
			advertisementData = null;
			// Sound may still be muted from a video that was showing when the reload began.
			Sound.instance?.UnMute();

			if (currentNetwork != null)
			{
				currentNetwork.Reset();
			}

			if (currentPromoNetwork != null)
			{
				currentPromoNetwork.Reset();
			}

			if (advertisementsUpdateJob != null)
			{
				StopCoroutine(advertisementsUpdateJob);
				advertisementsUpdateJob = null;
			}
		}

		[UsedImplicitly]
		void Update()
		{
			if (advertisementData == null)
			{
				return;
			}

			// Counts the period down by frame time, and only while counters exist.
			advertisementData.curPeriodTimeLeft -= Time.deltaTime;

			if (advertisementData.curPeriodTimeLeft <= 0)
			{
				var settings = DataTables.instance.RewardedVideoGlobalsConfig;

				// The level at expiry picks the next period length; for example, with
				// EndOfPeriodOneLevel 10, level 9 gets ResetTimeForPeriodOne and level 10 gets
				// ResetTimeForPeriodTwo.
				var curPeriodSeconds = curLevel < settings.EndOfPeriodOneLevel ? settings.ResetTimeForPeriodOne : settings.ResetTimeForPeriodTwo;

				advertisementData.curPeriodTimeLeft = curPeriodSeconds;
				advertisementData.videoWatchedCount = 0;

				if (UpdateAdverticementEnabled_Callback != null)
				{
					UpdateAdverticementEnabled_Callback();
				}
			}
		}

		/// <summary>
		/// Example: at level 5 below EndOfPeriodOneLevel, with ViewsForPeriodOne 3 and no
		/// purchases, the cap is 3, so the value turns false after the third video until the period
		/// restarts.
		/// </summary>
		private bool CanShowRewardedVideo
		{
			get
			{
				if (advertisementData == null)
				{
					return false;
				}

				var settings = DataTables.instance.RewardedVideoGlobalsConfig;
				var viewsForPeriodCount = curLevel < settings.EndOfPeriodOneLevel ? settings.ViewsForPeriodOne : settings.ViewsForPeriodTwo;
				var viewsForPeriodCountPayers = curLevel < settings.EndOfPeriodOneLevel ? settings.ViewsForPeriodOnePayers : settings.ViewsForPeriodTwoPayers;
				var viewsForPeriodCurrent = inAppsCount <= 0 ? viewsForPeriodCount : viewsForPeriodCountPayers;
				return advertisementData.videoWatchedCount < viewsForPeriodCurrent;
			}
		}

		/// <summary>
		/// Subscribed to the network in Start, so each watched video counts against the period
		/// limit.
		/// </summary>
		void OnVideoWatched()
		{
			if (advertisementData != null)
			{
				advertisementData.videoWatchedCount++;
			}

			if (!CanShowRewardedVideo)
			{
				if (UpdateAdverticementEnabled_Callback != null)
				{
					UpdateAdverticementEnabled_Callback();
				}
			}

			Sound.instance?.UnMute();
		}

		#region Advertisements Network

		public void Init(AdvertisementsData advertisementData_, bool canUsePersonalData)
		{
			// Null input starts fresh counters; networks are initialised only after the counters
			// exist.
			advertisementData = advertisementData_ ?? new AdvertisementsData();

			currentNetwork?.Init(canUsePersonalData);
			currentPromoNetwork?.Init(canUsePersonalData);
		}

		IEnumerator AdvertisementsUpdate()
		{
			// The first yield delays polling by one frame; the loop then runs once a second until
			// DoReset stops it.
			yield return null;
			while (true)
			{
				yield return new WaitForSeconds(1.0f);

				currentNetwork?.UpdateAds();
				currentPromoNetwork?.UpdateAds();
			}
		}

		#endregion

		#region Rewarded Video

		/// <summary>
		/// Forwards subscriptions to the network, so handlers added before Start creates it are not
		/// kept.
		/// </summary>
		public event OnRewardedVideoAvailable onRewardedVideoAvailable
		{
			add
			{
				if (currentNetwork != null)
				currentNetwork.onRewardedVideoAvailable += value;
			}

			remove
			{
				if (currentNetwork != null)
				currentNetwork.onRewardedVideoAvailable -= value;
			}
		}

		public event OnRewardedVideoWatched onRewardedVideoWatched
		{
			add
			{
				if (currentNetwork != null)
				currentNetwork.onRewardedVideoWatched += value;
			}

			remove
			{
				if (currentNetwork != null)
				currentNetwork.onRewardedVideoWatched -= value;
			}
		}

		public void RequestRewardedVideo()
		{
			currentNetwork?.RequestRewardedVideo();
		}

		public bool ShowRewardedVideo(Action<ShowResult, int, string> callback, string placement)
		{
            if (currentNetwork == null)
            {
                return false;
            }

            // The wrapper restores sound before the caller's callback runs.
            bool res = currentNetwork.ShowRewardedVideo((result, amount, name) =>
            {
                Sound.instance?.UnMute();
                callback?.Invoke(result, amount, name);
            }, placement);
            if (res)
            {
                // Sound is muted only when the network accepted the show; it is restored when
                // the video reports its result, in OnVideoWatched, or on reload.
                Sound.instance?.Mute();
            }

            return res;
        }

		public bool IsRewardedVideoAvailable(string placement, bool noLimits = false)
		{
			// noLimits skips the period cap but still needs the network to report a ready video; a
			// missing network gives false.
			if (!noLimits && !CanShowRewardedVideo)
			{
				return false;
			}

			var result = currentNetwork?.IsRewardedVideoAvailable(placement);
			return result.HasValue && result.Value;
		}

		#endregion

		#region Interstitial

		/// <summary>
		/// UTC time from the injected clock before which no interstitial may be shown.
		/// </summary>
		DateTime nextTimeInterstitialShouldBeShown;

		public event OnInterstitialAvailable onInterstitialAvailable
		{
			add
			{
				if (currentNetwork != null)
				currentNetwork.onInterstitialAvailable += value;
			}

			remove
			{
				if (currentNetwork != null)
				currentNetwork.onInterstitialAvailable -= value;
			}
		}

		public void RequestInterstitial()
		{
			currentNetwork?.RequestInterstitial();
		}

		public bool IsInterstitialAvailable(string placement)
		{
			return CanShowInterstitial() && currentNetwork != null && currentNetwork.IsInterstitialAvailable(placement);
		}

		public bool ShowInterstitial(string placement)
		{
			if (!CanShowInterstitial() || currentNetwork == null)
			{
				return false;
			}

            // The cooldown starts only when the network actually showed the ad.
            bool res = currentNetwork.ShowInterstitial(placement);
            if (res)
            {
                int seconds = CalculateSecondsBeforeNextInter();
                nextTimeInterstitialShouldBeShown = DateTime.UtcNow + TimeSpan.FromSeconds(seconds);
            }
            return res;
        }

		/// <summary>
		/// Example with StartLevel 3, EndOfPeriodOneLevel 10 and EndOfPeriodTwoLevel 20: level 5
		/// gives period one, 15 gives period two, 25 gives period three; level 2 gives
		/// int.MaxValue, about 68 years.
		/// </summary>
		int CalculateSecondsBeforeNextInter()
		{
			var settings = DataTables.instance.InterstitialAdsSettings;
			if (curLevel >= settings.StartLevel && curLevel < settings.EndOfPeriodOneLevel)
			{
				return settings.CooldownForPeriodOne;
			}
			if (curLevel >= settings.EndOfPeriodOneLevel && curLevel <settings.EndOfPeriodTwoLevel)
			{
				return settings.CooldownForPeriodTwo;
			}
			if (curLevel >= settings.EndOfPeriodTwoLevel)
			{
				return settings.CooldownForPeriodThree;
			}

			return int.MaxValue;
		}

		bool CanShowInterstitial()
		{
			if (inAppsCount > 0)
			{
				return false;
			}

			if (nextTimeInterstitialShouldBeShown > DateTime.UtcNow)
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Stored for the limit and cooldown choices and passed on to the network.
		/// </summary>
		public void SetupCurLevel(int level)
		{
			curLevel = level;

			currentNetwork?.SetupCurLevel(level);
		}

		public void SetupInAppsCount(int count)
		{
			inAppsCount = count;

			currentNetwork?.SetupInAppsCount(count);
		}

		#endregion

		#region Promo Ads

		/// <summary>
		/// Returns null instead of a task when no promo network exists.
		/// </summary>
		public Task ShowPromoAsync(string placement)
		{
			if (currentPromoNetwork != null)
			{
				return currentPromoNetwork.ShowPromoAsync(placement);
			}

			return null;
		}

		#endregion

	}
}
