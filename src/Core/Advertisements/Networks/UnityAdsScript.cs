/*
 * Wraps Unity Ads for both the promo and the general network interfaces; Advertisements uses it as
 * the promo network, calling Init, Reset, UpdateAds and ShowPromoAsync. Rewarded show results come
 * back through a shared options callback, while interstitial members do nothing and return false.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Data;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Advertisements.Networks
{
	public class UnityAdsScript : IPromoAdsNetwork, IAdvertisementNetwork
	{
		private Action <ShowResult, int, string> callback;

		private bool showingAd;
		private bool videoAvailableNotified;

		private readonly string zoneId;
		private readonly ShowOptions showOptions;

		[Inject]
		public IUnityAdsIdProvider UnityAdsIdProvider { get; set; }

		public UnityAdsScript()
		{
			// One options object serves every rewarded show and routes its result to
			// HandleShowResult.
			showOptions = new ShowOptions { resultCallback = HandleShowResult };
		}

		public void Init(bool canUsePersonalData)
		{

			// Consent is set before the init check, so it is sent again even when ads are already
			// initialised.
			MetaData gdprMetaData = new MetaData("gdpr");
			gdprMetaData.Set("consent", canUsePersonalData ? "true" : "false");
			Advertisement.SetMetaData(gdprMetaData);

			if (!Advertisement.isSupported || Advertisement.isInitialized)
			{
				Debug.Log("Could not initialize ads");
				return;
			}

			Advertisement.Initialize(UnityAdsIdProvider.UnityAdsId, testMode: false);
		}

		public void Reset()
		{
			callback = null;
			videoAvailableNotified = false;
			showingAd = false;
		}

		public bool IsRewardedVideoAvailable(string placement)
		{
			// showingAd blocks a second show while one is on screen.
			return !showingAd && Advertisement.IsReady(placement);
		}

		public bool ShowRewardedVideo(Action<ShowResult, int, string> callback, string placement = null)
		{
			this.callback = null;

			if (IsRewardedVideoAvailable(placement))
			{
				this.callback = callback;
				showingAd = true;
				videoAvailableNotified = false;
				Advertisement.Show(placement, showOptions);

				return true;
			}

			return false;
		}

		public void RequestInterstitial()
		{
		}

		public bool IsInterstitialAvailable(string placement)
		{
			return false;
		}

		public bool ShowInterstitial(string placement)
		{
			return false;
		}

		public void UpdateAds()
		{
			// The event fires once until a request, a show or Reset clears the flag; readiness is
			// checked without a placement.
			if (!videoAvailableNotified && !showingAd && Advertisement.IsReady() && onRewardedVideoAvailable != null)
			{
				onRewardedVideoAvailable();
				videoAvailableNotified = true;
			}
		}

		public event OnRewardedVideoAvailable onRewardedVideoAvailable;
		public event OnInterstitialAvailable onInterstitialAvailable;
		public event OnRewardedVideoWatched onRewardedVideoWatched;

		public Func<bool> IsInterstitialAllowedProvider { get; set; }

		public void RequestRewardedVideo()
		{
			videoAvailableNotified = false;
		}

		private void HandleShowResult(ShowResult showResult)
		{
			showingAd = false;

			switch (showResult)
			{
				case ShowResult.Finished:

					// A finished video always reports an amount of 1.
					callback?.Invoke(ShowResult.Finished, 1, "FitBucks");

					onRewardedVideoWatched?.Invoke();
					break;
				case ShowResult.Skipped:

					Debug.Log("The ad was skipped before reaching the end.");

					// A skipped or failed result passes 0 and an empty name.
					callback?.Invoke(ShowResult.Skipped, 0, String.Empty);
					break;
				default:

					Debug.LogError("The ad failed to be shown.");

					callback?.Invoke(ShowResult.Failed, 0, String.Empty);
					break;
			}
		}

		public void SetupCurLevel(int level)
		{
		}

		public void SetupInAppsCount(int count)
		{
		}

		/// <summary>
		/// Each promo gets its own completion source completed by its result; when not ready, an
		/// already finished Failed task is returned, and neither case touches showingAd or the
		/// rewarded callback.
		/// </summary>
		public Task ShowPromoAsync(string placement)
		{
			var tcs = new TaskCompletionSource<ShowResult>();

			if (IsPromoAvailable(placement))
			{
				Advertisement.Show(placement, new ShowOptions { resultCallback = (showRes) => tcs.SetResult(showRes) } );
				return tcs.Task;
			}

			return Task.FromResult(ShowResult.Failed);
		}

		public bool IsPromoAvailable(string placement)
		{
			return Advertisement.GetPlacementState(placement) == PlacementState.Ready;
		}
	}
}
