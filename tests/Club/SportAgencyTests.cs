using System.Linq;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Presentation.Openers;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Club
{
    // The sport agency: sportsmen are bought from its offers and sold through its slots.
    [Collection(EngineCollection.Name)]
    public class SportAgencyTests
    {
        [Fact]
        public void A_sportsman_bought_and_sold()
        {
            using (var game = ClubGame.WithSportClub(level: 10, coins: 40000, fitBucks: 500))
            {
                var agency = game.Get<LogicSportAgency>();
                var sportsmen = game.Get<LogicSportsmen>();
                var wallet = game.Get<IWallet>();
                var view = game.Gui.sportsmenAgency;

                // The player taps the agency building, the buy tab and the first offer.
                Object.FindObjectOfType<SportAgencyOpener>().TryClick();
                view.genericView.GetComponent<Toggle>("tabBuy").isOn = true;
                var offer = agency.slotsBuy[0];
                int coins = wallet.GetAmountOf(CurrencyType.Coins);
                ClubGame.Tap(view.slotsBuy.items[0]);
                Assert.Equal(coins - offer.cost.value, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.True(game.RunUntil(() => sportsmen.GetSportsmanCount(offer.type, null, PersonState.Idle) == 1));

                // On the sell tab he unlocks the first slot for FitBucks, puts the new sportsman in
                // it and sells him: the sportsman leaves the club.
                view.genericView.GetComponent<Toggle>("tabSell").isOn = true;
                ClubGame.Tap(view.slotsSell.items[0], "btnUnlock");
                ClubGame.Tap(view.items.First(item => item.sportType == offer.type));
                ClubGame.Tap(view.slotsSell.items[0], "btnSell");
                Assert.Equal(0, sportsmen.GetSportsmanCount(offer.type, null, PersonState.Idle));

                // The sale takes an hour; then he claims the agency's price.
                game.ComeBack(hoursLater: 1f);
                agency = game.Get<LogicSportAgency>();
                wallet = game.Get<IWallet>();
                coins = wallet.GetAmountOf(CurrencyType.Coins);
                Object.FindObjectOfType<SportAgencyOpener>().TryClick();
                Assert.True(game.RunUntil(() => agency.slotsSell[0].complete));
                ClubGame.Tap(game.Gui.sportsmenAgency.slotsSell.items[0], "btnClaim");

                Assert.Equal(coins + agency.SportsmanPrice(offer.type), wallet.GetAmountOf(CurrencyType.Coins));
            }
        }
    }
}
