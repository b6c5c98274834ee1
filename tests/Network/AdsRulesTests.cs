/*
 * Two checks on ad rules. The first shows a rewarded video for the wheel, expects it watched with
 * a FitBucks-only reward, and claims it. It then visits a friend's gym from the friends window and
 * returns with the back button after clearing the interstitial hold-back, expecting exactly one
 * friend-visit interstitial logged. The second makes the ads library report the video closed
 * early, and expects no reward and NoReloadAfterPause left false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows.Friends;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Network
{
    // The ads stand-in always has a video or interstitial ready and reports it watched to
    // the end.
    [Collection(EngineCollection.Name)]
    public class AdsRulesTests
    {
        [Fact]
        public void A_rewarded_video_watched_to_the_end_grants_its_reward_and_a_friend_visit_ends_with_an_interstitial()
        {
            using (var game = new StartedGame(level: 5, fitBucks: 10))
            {
                // The ads were set up by InitAdvertisementsCommand at start.
                var logic = game.Get<LogicAdvertisements>();
                bool? watched = null;
                Cost reward = null;
                // ShowRewardedVideo returns whether the video could start. Its callback later
                // reports whether it finished and what reward it gives.
                Assert.True(logic.ShowRewardedVideo((finished, cost) =>
                {
                    watched = finished;
                    reward = cost;
                }, "wheel"));

                // The callback arrives asynchronously, so the nullable flag shows when it has
                // come.
                Assert.True(game.RunUntil(() => watched != null));
                Assert.True(watched);
                Assert.Equal(Cost.CostType.BucksOnly, reward.type);

                // The reward popup's button (PresentationAdvertisements) claims it.
                logic.ConfirmRewardedAd(reward);

                // The claim adds the reward's value to the 10 FitBucks held at start.
                Assert.Equal(10 + reward.value, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));

                // The player visits Lina's gym from the friends window and comes back with its
                // back button once the interstitials' hold-back after the start is over (real
                // time, so its end is set): the friend-visit interstitial is shown.
                var mode = game.Host.AppBinder.GetInstance<Game>();
                game.Gui.hud.Get<FriendsHudButton>().GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<FriendsWindowViewModel>()?.VisibleItems.Count > 0));
                Object.FindObjectOfType<FriendsWindowViewModel>().VisibleItems.Single(friend => friend.Player.IsLina).Visit();
                // The visit counts as loaded once the game has left main mode and the splash is
                // removed.
                Assert.True(game.RunUntil(() => !mode.IsInMainMode && game.Host.SplashRemoved));
                // Reflection sets the private next-show time to DateTime.MinValue, so the
                // hold-back after start is over and the return may show an interstitial.
                typeof(Advertisements).GetField("nextTimeInterstitialShouldBeShown", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Advertisements.instance, DateTime.MinValue);
                var shown = new List<string>();
                // Interstitial shows are collected from log messages with this prefix while the
                // return runs.
                Application.LogCallback logged = (message, stack, type) =>
                {
                    if (message.StartsWith("Appodeal: interstitial")) shown.Add(message);
                };
                Application.logMessageReceived += logged;
                game.Gui.hud.Get<BackHudButton>().GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => mode.IsInMainMode && game.Host.SplashRemoved));
                Application.logMessageReceived -= logged;
                // Exactly one interstitial must be logged, and it must name the friendVisit
                // placement.
                Assert.Equal("Appodeal: interstitial 'friendVisit' shown.", Assert.Single(shown));
            }
        }

        [Fact]
        public void A_rewarded_video_closed_before_its_end_reports_no_reward_and_lets_the_game_reload_again()
        {
            using (var game = new StartedGame(level: 5))
            {
                var logic = game.Get<LogicAdvertisements>();
                bool? watched = null;
                // The flag is static, so it is reset in finally. Left set, it would make later
                // videos in the same collection close early.
                AppodealAds.Unity.Api.Appodeal.ClosedBeforeTheEnd = true;
                try
                {
                    Assert.True(logic.ShowRewardedVideo(finished => watched = finished, "wheel"));
                    Assert.True(game.RunUntil(() => watched != null));
                }
                finally
                {
                    AppodealAds.Unity.Api.Appodeal.ClosedBeforeTheEnd = false;
                }

                Assert.False(watched);
                // After an early close NoReloadAfterPause stays false, so a later pause may reload
                // the game.
                Assert.False(game.Host.AppBinder.GetInstance<Game>().NoReloadAfterPause);
            }
        }
    }
}
