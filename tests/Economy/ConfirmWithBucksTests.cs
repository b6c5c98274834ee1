/*
 * Buys equipment id 2 from the shop at level 2 with 300 coins and 100 FitBucks. It checks that the
 * shortage dialog shows the FitBucks that CurrencyExchange gives for the 150 missing coins, then
 * confirms. Afterwards every coin must be spent, exactly those FitBucks taken, and one more
 * equipment owned.
 */
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.View.UI.Windows;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    // A purchase short of coins offers to buy the missing coins with FitBucks
    // (PurchaseCommand.BuyWithBucksInsteadOfCurrencies -> GUIRoot.confirmWithBucks).
    [Collection(EngineCollection.Name)]
    public class ConfirmWithBucksTests
    {
        [Fact]
        public void A_bike_short_of_150_coins_is_bought_paying_the_shortage_in_bucks()
        {
            using (var game = new StartedGame(level: 2, coins: 300, fitBucks: 100))
            {
                var manager = game.Get<IEquipmentManager>();
                // The count is read before buying, so the last check proves exactly one piece was
                // added.
                int count = manager.equipment.Count;
                ShopTests.BuyAndConfirm(game, shop =>
                {
                    shop.ShowEquipment();
                    shop.CurrentItems.OfType<EquipmentShopItemViewModel>().First(i => i.Data.Id == 2).OnBuyClicked();
                });

                // The bike costs 450 coins: the dialog asks the bucks for the 150 missing.
                var dialog = game.Gui.confirmWithBucks;
                Assert.True(dialog.isVisible);
                // The expected amount uses the game's own conversion, so the test does not fix the
                // exchange rate itself.
                int bucks = CurrencyExchange.CoinsToFitBucks(150);
                Assert.Equal(bucks.ToString(), dialog.transform.Find("bucksText").GetComponent<Text>().text);
                dialog.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();

                var wallet = game.Get<IWallet>();
                // Coins reach 0 because the 300 held go to the price and only the missing 150 are
                // paid in FitBucks.
                Assert.Equal(0, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(100 - bucks, wallet.GetAmountOf(CurrencyType.FitBucks));
                Assert.Equal(count + 1, manager.equipment.Count);
            }
        }
    }
}
