/*
 * Gates ads for the game. It checks the player's level against table thresholds before requesting,
 * querying or showing rewarded videos and interstitials on the shared Advertisements instance, and
 * it turns rewarded-video results into rewards. Start subscribes to level-up, daily-activity
 * completion and achievement-claim events, and CleanUp removes the same handlers. Level-ups
 * preload ads. The daily-activity and achievement handlers try to show an interstitial at their
 * own placement once the player meets that placement's minimum level. Showing a rewarded video
 * raises Game.NoReloadAfterPause until the ad ends or fails to show, and each shown video sends a
 * "Watch VideoAd" analytics event.
 */
using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using UnityEngine;
using UnityEngine.Advertisements;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class LogicAdvertisements : LogicComponent<PresentationAdvertisements, LogicAdvertisements>
    {
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public LevelUpSignal LevelUpSignal { get; set; }
        [Inject] public IWallet Wallet { get; set; }
        [Inject] public Game Game { get; set; }
        [Inject] public AchievementClaimed AchievementClaimed { get; set; }

        protected override void Start()
        {
            base.Start();
            
            LevelUpSignal?.AddListener(OnLevelUp);

            StaticEvent<CompleteDailyActivity.Delegate>.Event += OnCompleteDailyActivityEvent;
            AchievementClaimed.AddListener(OnAchievementClaimedSignal);
        }

        /// <summary>
        /// Decided once the player's data is loaded (at Start the level still reads 0).
        /// </summary>
        public override void OnGameStarted(bool isInitialSave)
        {
            // A game count of 1 (this start) is treated as the first launch, so an interstitial is
            // only preloaded then. Later launches try to show one at the friend-visit placement.
            if (Game.GameStateGameCount == 1)
            {
                // first launch
                RequestInterstitial();
            }
            else
            {
                PlacementConfig intPlacementFriendVisit = DataTables.instance.InterstitialAdsPlacements.FriendVisit;
                // The placement's own MinLevel is checked here, and RequestShowInterstitial also
                // checks the global interstitial start level, so both must be met.
                if (PlayerProfile.level >= intPlacementFriendVisit.MinLevel)
                {
                    RequestShowInterstitial(intPlacementFriendVisit.PlacementStr);
                }
            }
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            
            LevelUpSignal?.RemoveListener(OnLevelUp);
            StaticEvent<CompleteDailyActivity.Delegate>.Event -= OnCompleteDailyActivityEvent;
            AchievementClaimed.RemoveListener(OnAchievementClaimedSignal);
        }

        /// <summary>
        /// Every level-up preloads a rewarded video. An interstitial is preloaded only when
        /// PlayerProfile.level equals the start level exactly; with a start level of 5 it fires on
        /// reaching 5 but not on 6.
        /// </summary>
        private void OnLevelUp(int lvl)
        {
            GalraLio.MyGym.Core.Advertisements.Advertisements.instance.RequestRewardedVideo();
            if (PlayerProfile.level == DataTables.instance.InterstitialAdsSettings.StartLevel)
            {
                GalraLio.MyGym.Core.Advertisements.Advertisements.instance.RequestInterstitial();
            }
        }

        #region Rewarded

        /// <summary>
        /// The TV-box placement has its own level gate ahead of the global rewarded-video start
        /// level. Both must pass before the ad layer is asked, and noLimits is passed through
        /// unchanged.
        /// </summary>
        public bool IsRewardedVideoAvailable(string placement, bool noLimits = false)
        {
            if (placement == DataTables.instance.balanceData.Advertisement.placementTVBox &&
                PlayerProfile.level < DataTables.instance.balanceData.Advertisement.enableOnTVLevel)
            {
                return false;
            }
            
            if (PlayerProfile.level < DataTables.instance.RewardedVideoGlobalsConfig.StartLevel)
            {
                return false;
            }
            
            return GalraLio.MyGym.Core.Advertisements.Advertisements.instance.IsRewardedVideoAvailable(placement,noLimits);
        }

        public void RequestRewardedVideo()
        {
            GalraLio.MyGym.Core.Advertisements.Advertisements.instance.RequestRewardedVideo();
        }

        /// <summary>
        /// The flag is reset in the completion callback, or at once when the ad was not shown. The
        /// caller's callback runs only when a currency name is reported; with a null name only the
        /// flag resets.
        /// </summary>
        public bool ShowRewardedVideo(Action<bool, Cost> callback, string placement)
        {
            //all apps exit to background with vungle
            Game.NoReloadAfterPause = true;
            var shown = GalraLio.MyGym.Core.Advertisements.Advertisements.instance.ShowRewardedVideo( (result, count, currencyName) => {
                Game.NoReloadAfterPause = false;
                if (currencyName != null)
                {
                    Cost.CostType currency;
                    
                    // The currency is picked by substring, testing FitBucks first, then Coins. Any
                    // other name falls back to bucks, so "Coins" gives coins and "Gems" gives
                    // bucks.
                    if (currencyName.Contains("FitBucks"))
                    {
                        currency = Cost.CostType.BucksOnly;
                    }
                    else if (currencyName.Contains("Coins"))
                    {
                        currency = Cost.CostType.CoinsOnly;
                    }
                    else
                    {
                        currency = Cost.CostType.BucksOnly;
                    }

                    // Only ShowResult.Finished counts as success; other results still pass the
                    // reported amount, with false.
                    callback(result == ShowResult.Finished, new Cost(currency, count));
                }
            }, placement);
            if (shown)
            {
                SendRewardedVideoAnalytics(placement);
            }
            else
            {
                Game.NoReloadAfterPause = false;
            }
            return shown;
        }

        /// <summary>
        /// Same flow as the overload above, but the callback always runs, and the reported amount
        /// and currency are ignored.
        /// </summary>
        public bool ShowRewardedVideo(Action<bool> callback, string placement)
        {
            //all apps exit to background with vungle
            Game.NoReloadAfterPause = true;
            var shown = GalraLio.MyGym.Core.Advertisements.Advertisements.instance.ShowRewardedVideo(
                (result, count, currencyName) =>
                {
                    Game.NoReloadAfterPause = false;
                    callback(result == ShowResult.Finished);
                }, placement);
            if (shown)
            {
                SendRewardedVideoAnalytics(placement);
            }
            else
            {
                Game.NoReloadAfterPause = false;
            }
            return shown;
        }
        
        #endregion

        #region Interstitial
        
        /// <summary>
        /// Below the interstitial start level nothing is preloaded.
        /// </summary>
        public void RequestInterstitial()
        {
            if (PlayerProfile.level >= DataTables.instance.InterstitialAdsSettings.StartLevel)
            {
                GalraLio.MyGym.Core.Advertisements.Advertisements.instance.RequestInterstitial();
            }
        }

        public bool IsInterstitialAvailable(string placement)
        {
            if (PlayerProfile.level < DataTables.instance.InterstitialAdsSettings.StartLevel)
            {
                return false;
            }
            
            return GalraLio.MyGym.Core.Advertisements.Advertisements.instance.IsInterstitialAvailable(placement);
        }

        /// <summary>
        /// Returns false below the start level or when the ad layer did not show an interstitial.
        /// </summary>
        public bool RequestShowInterstitial(string placement)
        {
            if (PlayerProfile.level < DataTables.instance.InterstitialAdsSettings.StartLevel)
            {
                return false;
            }
            
            var result = GalraLio.MyGym.Core.Advertisements.Advertisements.instance.ShowInterstitial(placement);
            if(result)
            {
                return true;
            }

            return false;
        }
        
        #endregion
        
        /// <summary>
        /// Starts the promo without awaiting it. ShowPromoAsync below returns the same task for
        /// callers that need to wait.
        /// </summary>
        public void RequestShowPromo(string placement)
        {
            GalraLio.MyGym.Core.Advertisements.Advertisements.instance.ShowPromoAsync(placement);
        }

        #region Reward

        /// <summary>
        /// A Cost of type None is treated as unset and only logged. Any other cost is granted
        /// through the profile, with "RewardedVideo" as both MoneyInfo values.
        /// </summary>
        public void ConfirmRewardedAd(Cost reward)
        {
            if (reward.type != Cost.CostType.None)
            {
                PlayerProfile.AddPriceAsReward(reward.ToItemPrice(),
                    new MoneyInfo("RewardedVideo",
                        "RewardedVideo"), true);
            }
            else
            {
                Debug.LogWarning($"LogicShop:ConfirmRewardedAd: trying to claim reward for advertisement without it being set to something.");
            }
        }

        #endregion
        
        private void SendRewardedVideoAnalytics(string placement)
        {
            // A null placement leaves out the "Ad Source" parameter, so the event carries two
            // parameters instead of three.
            var parameters = placement == null
                ? new GameEventParam[]{
                    new GameEventParam("Level", PlayerProfile.level),
                    new GameEventParam("Current FitBucks", Wallet.GetAmountOf(Currencies.CurrencyType.FitBucks))
                }
                : new GameEventParam[]{
                    new GameEventParam("Level", PlayerProfile.level),
                    new GameEventParam("Current FitBucks", Wallet.GetAmountOf(Currencies.CurrencyType.FitBucks)),
                    new GameEventParam("Ad Source", placement)
                };
            
            Analytics.GameEvent("Watch VideoAd", parameters);
        }
        
        /// <summary>
        /// Runs when a daily activity is completed and tries the daily-quest-claim interstitial
        /// placement.
        /// </summary>
        private void OnCompleteDailyActivityEvent() {
            PlacementConfig intPlacementDailyQuestClaim = DataTables.instance.InterstitialAdsPlacements.DailyQuestClaim;
            if (PlayerProfile.level >= intPlacementDailyQuestClaim.MinLevel)
            {
                RequestShowInterstitial(intPlacementDailyQuestClaim.PlacementStr);
            }
        }
        
        /// <summary>
        /// Runs on the achievement-claimed signal and tries the achievement-claim interstitial
        /// placement.
        /// </summary>
        private void OnAchievementClaimedSignal() {
            PlacementConfig intPlacementAchievementClaimed = DataTables.instance.InterstitialAdsPlacements.AchievementClaim;
            if (PlayerProfile.level >= intPlacementAchievementClaimed.MinLevel)
            {
                RequestShowInterstitial(intPlacementAchievementClaimed.PlacementStr);
            }
        }

        public Task ShowPromoAsync(string offerPlacement)
        {
            return GalraLio.MyGym.Core.Advertisements.Advertisements.instance.ShowPromoAsync(offerPlacement);
        }
    }
}
