/*
 * Adapts the Appodeal SDK to the network interface and receives its rewarded, interstitial and
 * permission callbacks. SDK callbacks only set flags under a lock; UpdateAds, polled each second
 * by the owner, turns those flags into events and the stored show callback, so consumers are
 * notified from the polling call. Init must run once before anything works: until then show calls
 * return false and UpdateAds discards pending flags. A rewarded show keeps the caller's callback,
 * which UpdateAds later invokes with Finished or Skipped.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using GalraLio.MyGym.Core.PlatformSpecific;
using System;

namespace GalraLio.MyGym.Core.Advertisements.Networks
{
	public class AppodealScript : IAdvertisementNetwork, IRewardedVideoAdListener, IInterstitialAdListener, IPermissionGrantedListener
	{
		/// <summary>
		/// Set by a successful rewarded show and cleared on each new attempt and on Reset.
		/// </summary>
		private Action <UnityEngine.Advertisements.ShowResult, int, string> callback;

		/// <summary>
		/// While true, caching requests are skipped; show calls set it and close or finish
		/// callbacks clear it.
		/// </summary>
		private bool isShowing;
		private int rewardAmount = 0;
		private string rewardCurrencyName = null;

		private bool hasRewardedVideoReward = false;
		private bool hasRewardedVideoClosedUnfinished = false;

		private bool isRewardedVideoLoaded = false;
		private bool isInterstitialLoaded = false;

		[Inject]
		public IAppodealKeyProvider KeyProvider { get; set; }

		bool inited;

		public AppodealScript()
		{
			inited = false;
		}

		#region Rewarded video

		public event OnRewardedVideoAvailable onRewardedVideoAvailable;
		public event OnInterstitialAvailable onInterstitialAvailable;
		public event OnRewardedVideoWatched onRewardedVideoWatched;

		#region Listeners

		public void onRewardedVideoLoaded(bool precache)
		{
			lock (this)
			{
				Debug.Log("Rewarded Video is loaded.");
				isRewardedVideoLoaded = true;
			}
		}

		public void onRewardedVideoFailedToLoad()
		{
			Debug.Log("Rewarded Video failed to load.");
		}

		public void onRewardedVideoShown()
		{
			Debug.Log("Rewarded Video was shown.");
		}

		public void onRewardedVideoClosed(bool finished)
		{
			lock (this)
			{
				isShowing = false;
				// A close after a recorded reward is not a skip; for example, finish then close
				// with finished false leaves this false.
				hasRewardedVideoClosedUnfinished = !finished && !hasRewardedVideoReward;
				Debug.Log($"Rewarded Video is closed. Finished: {finished}");
			}
		}

		public void onRewardedVideoFinished(double amount, string name)
		{
			lock (this)
			{
				Debug.Log($"Reward: Name: {name}, Amount: {amount}");

				// Fractions are dropped here; UpdateAds raises a zero amount to 1.
				rewardAmount = (int)amount;
				// The currency name is fixed; the name the SDK reports is only logged.
				rewardCurrencyName = "FitBucks";
				isShowing = false;

				hasRewardedVideoReward = true;
			}
		}

		#endregion

		#endregion

		#region Interstitial

		public void onInterstitialLoaded(bool isPrecache)
		{
			lock (this)
			{
				Debug.Log("Interstitial is loaded.");
				isInterstitialLoaded = true;
			}
		}

		public void onInterstitialFailedToLoad()
		{
			Debug.Log("Interstitial failed to load.");
		}

		public void onInterstitialShown()
		{
			Debug.Log("Interstitial was shown.");
		}

		public void onInterstitialClosed()
		{
			Debug.Log("Interstitial is closed.");
			isShowing = false;
		}

		public void onInterstitialClicked()
		{
			Debug.Log("Interstitial is clicked.");
		}

		#endregion

		public void Init(bool canUsePersonalData)
		{
			// Later calls change nothing, including a different consent value.
			if (inited)
			{
				return;
			}

			Appodeal.setSmartBanners(false);
            Appodeal.initialize(KeyProvider.AppodealKey, Appodeal.INTERSTITIAL |
				Appodeal.REWARDED_VIDEO, canUsePersonalData);

			// Registering this object routes the SDK callbacks into the flag setters above.
			Appodeal.setRewardedVideoCallbacks (this);
			Appodeal.setInterstitialCallbacks (this);

			inited = true;

			Debug.Log ("APPODEAL: Inited");
		}

		public void Reset()
		{
			callback = null;
			hasRewardedVideoReward = false;
			hasRewardedVideoClosedUnfinished = false;
		}

		public void UpdateAds()
		{
			if (!inited)
			{
				// Before Init, pending flags are dropped so nothing is reported later.
				hasRewardedVideoReward = false;

				isRewardedVideoLoaded = false;
				isInterstitialLoaded = false;

				return;
			}

			lock (this)
			{
			    // The reward is handled before the skip check, and both flags are one-shot.
			    if (hasRewardedVideoReward)
			    {
			        hasRewardedVideoReward = false;

			        onRewardedVideoWatched?.Invoke();

			        callback?.Invoke(UnityEngine.Advertisements.ShowResult.Finished,
			            Mathf.Max(rewardAmount, 1), rewardCurrencyName);
			    }

			    // A video closed before its end reports Skipped, as the other networks do.
			    if (hasRewardedVideoClosedUnfinished)
			    {
			        hasRewardedVideoClosedUnfinished = false;

			        callback?.Invoke(UnityEngine.Advertisements.ShowResult.Skipped, 0, String.Empty);
			    }

			    // Each load callback raises the availability event once, on the next poll.
			    if (isRewardedVideoLoaded)
			    {
			        isRewardedVideoLoaded = false;

			        onRewardedVideoAvailable?.Invoke();
			    }

			    if (isInterstitialLoaded)
			    {
			        isInterstitialLoaded = false;

			        onInterstitialAvailable?.Invoke();
			    }
            }
		}

		public void RequestRewardedVideo()
		{
			RequestRewardedVideoInternal ();
		}

		public bool ShowRewardedVideo(Action<UnityEngine.Advertisements.ShowResult, int, string> callback, string placement)
		{
			Debug.Log(string.Format("Show Rewarded Video: inited: {0}, isLoaded: {1}.", inited, Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)));

			if (!inited)
			{
				return false;
			}

			// Cleared first, so a refused show leaves no earlier callback to fire.
			this.callback = null;

			//If any loaded
			if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
			{
				// A null placement checks and shows the default slot.
				if ((placement == null) ? Appodeal.canShow(Appodeal.REWARDED_VIDEO) : Appodeal.canShow(Appodeal.REWARDED_VIDEO, placement))
			    {
			        //Show
			        this.callback = callback;

			        isShowing = true;

			        if (placement == null)
			        {
			            Appodeal.show(Appodeal.REWARDED_VIDEO);
			        }
			        else
			        {
			            Appodeal.show(Appodeal.REWARDED_VIDEO, placement);
			        }

			        Debug.Log("Showing Rewarded Video...");
			        return true;
			    }
			}

			return false;
		}

		public bool IsRewardedVideoAvailable(string placement)
		{
			// When nothing is loaded or no placement is given, the check falls back to the default
			// slot; otherwise it asks for the placement.
			return (!Appodeal.isLoaded (Appodeal.REWARDED_VIDEO) || placement == null) ? Appodeal.canShow(Appodeal.REWARDED_VIDEO) : Appodeal.canShow(Appodeal.REWARDED_VIDEO, placement);
		}

		public void RequestInterstitial()
		{
			// No caching before Init, while one is already loaded, or while an ad is on screen.
			if (!inited || Appodeal.isLoaded(Appodeal.INTERSTITIAL) || isShowing)
			{
				return;
			}

			Appodeal.cache (Appodeal.INTERSTITIAL);
		}

		public bool IsInterstitialAvailable(string placement)
		{
			return (!Appodeal.isLoaded (Appodeal.INTERSTITIAL) || placement == null) ? Appodeal.canShow(Appodeal.INTERSTITIAL) : Appodeal.canShow(Appodeal.INTERSTITIAL, placement);
		}

		public bool ShowInterstitial(string placement)
		{
			Debug.Log(string.Format("Show Interstitial: inited: {0}, isLoaded: {1}.", inited, Appodeal.isLoaded(Appodeal.INTERSTITIAL)));

			if (!inited)
			{
				return false;
			}

			// The provider is invoked without a null check, so it must be set before this call.
			bool isAllowed = IsInterstitialAllowedProvider();
			if (!isAllowed)
			{
				return false;
			}

	        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
			{
				if ((placement == null) ? Appodeal.canShow(Appodeal.INTERSTITIAL) : Appodeal.canShow(Appodeal.INTERSTITIAL, placement))
			    {
			        //Show
			        isShowing = true;

			        if (placement == null)
			        {
			            Appodeal.show(Appodeal.INTERSTITIAL);
			        }
			        else
			        {
			            Appodeal.show(Appodeal.INTERSTITIAL, placement);
			        }

			        Debug.Log("Showing Interstitial...");
			        return true;
			    }
			}

			return false;
		}

	    public Func<bool> IsInterstitialAllowedProvider { get; set; }

	    public void SetupCurLevel(int level)
		{
			// Passed to the SDK as extra data under the key Level.
			Appodeal.setExtraData("Level", level);
			Debug.Log(string.Format("SetupCurLevel: Level: {0}", level));
		}

		public void SetupInAppsCount(int count)
		{
			// Only whether any purchase happened is sent, not the count.
			bool wasInApps = count > 0;
			Appodeal.setExtraData("WasInApps", wasInApps);
			Debug.Log(string.Format("SetupInAppsCount: WasInApps: {0}", wasInApps));
		}

		/// <summary>
		/// Permission responses are only logged.
		/// </summary>
		public void writeExternalStorageResponse(int result)
		{
			Debug.LogFormat("WriteExternalStorageResponse result: {0}.", result);
		}

		public void accessCoarseLocationResponse(int result)
		{
			Debug.LogFormat("AccessCoarseLocationResponse result: {0}.", result);
		}

		private void RequestRewardedVideoInternal()
		{
			if (!inited || Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) || isShowing)
			{
				return;
			}

			Appodeal.cache (Appodeal.REWARDED_VIDEO);
		}
	}
}
