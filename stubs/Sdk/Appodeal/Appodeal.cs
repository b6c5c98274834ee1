// Stands in for the Appodeal ads SDK (AppodealAds.Unity.Api / .Common, an older plugin whose
// listener interfaces carry exactly the members the game implements). Nothing is fetched or
// shown: an initialized ad type is always loaded; showing a rewarded video reports shown, finished
// (1 unit of reward), closed and then the next one loaded (a test may have it closed before its
// end instead: shown, closed unfinished); an interstitial reports shown, closed, loaded. Callbacks
// run at once on the caller's thread.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);

        void onRewardedVideoFailedToLoad();

        void onRewardedVideoShown();

        void onRewardedVideoFinished(double amount, string name);

        void onRewardedVideoClosed(bool finished);
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);

        void onInterstitialFailedToLoad();

        void onInterstitialShown();

        void onInterstitialClosed();

        void onInterstitialClicked();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);

        void accessCoarseLocationResponse(int result);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        private const double RewardAmount = 1;
        private const string RewardName = "Reward";

        /// <summary>The player closes the rewarded videos before their end (set by a test).</summary>
        public static bool ClosedBeforeTheEnd;

        private static int initializedTypes;
        private static IRewardedVideoAdListener rewardedVideoListener;
        private static IInterstitialAdListener interstitialListener;

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            initializedTypes |= adTypes;
            Debug.Log("Appodeal initialized (no ads are fetched), ad types " + adTypes + ", consent: " + hasConsent + ".");
            ReportLoaded(adTypes);
        }

        public static void setSmartBanners(bool value)
        {
        }

        public static void setExtraData(string key, bool value)
        {
            Debug.Log("Appodeal extra data " + key + ": " + value + ".");
        }

        public static void setExtraData(string key, int value)
        {
            Debug.Log("Appodeal extra data " + key + ": " + value + ".");
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
            ReportLoaded(REWARDED_VIDEO);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
            ReportLoaded(INTERSTITIAL);
        }

        public static void cache(int adTypes)
        {
            ReportLoaded(adTypes);
        }

        public static bool isLoaded(int adTypes)
        {
            return (initializedTypes & adTypes) == adTypes;
        }

        public static bool canShow(int adTypes)
        {
            return isLoaded(adTypes);
        }

        public static bool canShow(int adTypes, string placement)
        {
            return isLoaded(adTypes);
        }

        public static bool show(int adTypes)
        {
            return show(adTypes, "default");
        }

        public static bool show(int adTypes, string placement)
        {
            if (adTypes == REWARDED_VIDEO && isLoaded(REWARDED_VIDEO))
            {
                rewardedVideoListener?.onRewardedVideoShown();
                if (ClosedBeforeTheEnd)
                {
                    Debug.Log("Appodeal: rewarded video '" + placement + "' closed before the end.");
                    rewardedVideoListener?.onRewardedVideoClosed(false);
                }
                else
                {
                    Debug.Log("Appodeal: rewarded video '" + placement + "' watched to the end.");
                    rewardedVideoListener?.onRewardedVideoFinished(RewardAmount, RewardName);
                    rewardedVideoListener?.onRewardedVideoClosed(true);
                }
                ReportLoaded(REWARDED_VIDEO);
                return true;
            }

            if (adTypes == INTERSTITIAL && isLoaded(INTERSTITIAL))
            {
                Debug.Log("Appodeal: interstitial '" + placement + "' shown.");
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
                ReportLoaded(INTERSTITIAL);
                return true;
            }

            return false;
        }

        // An initialized type is always loaded; its listener hears so whenever it asks or is set.
        private static void ReportLoaded(int adTypes)
        {
            if ((adTypes & REWARDED_VIDEO) != 0 && isLoaded(REWARDED_VIDEO))
            {
                rewardedVideoListener?.onRewardedVideoLoaded(false);
            }

            if ((adTypes & INTERSTITIAL) != 0 && isLoaded(INTERSTITIAL))
            {
                interstitialListener?.onInterstitialLoaded(false);
            }
        }
    }
}
