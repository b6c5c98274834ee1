using System;
using UnityEngine.Advertisements;

namespace GalraLio.MyGym.Core.Advertisements.Networks
{
	public delegate void OnRewardedVideoAvailable();

	public delegate void OnRewardedVideoWatched();

	public delegate void OnInterstitialAvailable();

	/// <summary>
	/// An ad network serving rewarded videos and interstitials. Its availability events are raised
	/// from UpdateAds, which the Advertisements facade calls once a second on the main thread.
	/// </summary>
	public interface IAdvertisementNetwork
	{
		event OnRewardedVideoAvailable onRewardedVideoAvailable;
		event OnRewardedVideoWatched onRewardedVideoWatched;
		event OnInterstitialAvailable onInterstitialAvailable;

		/// <summary>Asked before an interstitial is shown; false holds it back.</summary>
		Func<bool> IsInterstitialAllowedProvider { get; set; }

		void Init(bool canUsePersonalData);
		void Reset();
		void UpdateAds();

		void RequestRewardedVideo();
		bool IsRewardedVideoAvailable(string placement);

		/// <summary>
		/// True when the video starts; the callback then gets the result, the reward amount and
		/// the reward currency's name.
		/// </summary>
		bool ShowRewardedVideo(Action<ShowResult, int, string> callback, string placement);

		void RequestInterstitial();
		bool IsInterstitialAvailable(string placement);
		bool ShowInterstitial(string placement);

		void SetupCurLevel(int level);
		void SetupInAppsCount(int count);
	}
}
