/*
 * Buys sport equipment id 30 from the shop of a sport club set up with 9000 coins. It expects 1000
 * coins left and exactly one piece of that type, which must be static and in the Assembling state.
 */
using System.Linq;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.View.UI.Windows;
using MyGym.Tests.Club;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class SportShopTests
    {
        // In a built sport club, the shop's bike trainer (3000 coins) unlocks the locked
        // machine standing there, which then assembles.
        [Fact]
        public void A_sport_machine_bought_in_the_shop_is_unlocked_and_assembles()
        {
            using (var game = ClubGame.WithSportClub(level: 8, coins: 9000, fitBucks: 200))
            {
                ShopTests.BuyAndConfirm(game, shop =>
                {
                    shop.ShowSportEquipment();
                    shop.CurrentItems.OfType<SportEquipmentShopItemViewModel>().First(i => i.Data.Id == 30).OnBuyClicked();
                });

                // The balance is checked as an absolute 1000 out of the 9000 given at start.
                Assert.Equal(1000, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                // Single fails if the purchase left more than one piece of type 30, so the machine
                // already standing must be the one that is unlocked.
                var machine = game.Get<IEquipmentManager>().equipment.Values.Single(e => e.estateType.id == 30);
                // Right after the purchase the machine must be static and already assembling.
                Assert.True(machine.isStatic);
                Assert.Equal(EquipmentState.Assembling, machine.state);
            }
        }
    }
}
