using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Network
{
    // Rewarded videos: the ads stand-in always has a video ready and reports it watched to the end.
    [Collection(EngineCollection.Name)]
    public class AdsRulesTests
    {
        [Fact]
        public void A_rewarded_video_watched_to_the_end_grants_its_reward()
        {
            using (var game = new StartedGame(level: 5, fitBucks: 10))
            {
                // The ads were set up by InitAdvertisementsCommand at start.
                var logic = game.Get<LogicAdvertisements>();
                bool? watched = null;
                Cost reward = null;
                Assert.True(logic.ShowRewardedVideo((finished, cost) =>
                {
                    watched = finished;
                    reward = cost;
                }, "wheel"));

                Assert.True(game.RunUntil(() => watched != null));
                Assert.True(watched);
                Assert.Equal(Cost.CostType.BucksOnly, reward.type);

                // The reward popup's button (PresentationAdvertisements) claims it.
                logic.ConfirmRewardedAd(reward);

                Assert.Equal(10 + reward.value, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
