/*
 * Tries to buy floor 2 through ICashier with 150 coins and 10 FitBucks. With FitBucks not allowed,
 * the purchase fails and the floor stays unbought. With them allowed, the cashier opens the
 * buy-with-bucks window, and confirming it completes the purchase for all 150 coins plus 1
 * FitBuck.
 */
using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using MyGym.Tests.Start;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Events
{
    // The coins-for-bucks exchange the cashier offers when coins are short (balance coinsToBucksRate 0.01).
    [Collection(EngineCollection.Name)]
    public class CurrencyExchangeTests
    {
        [Fact]
        public void Coins_short_of_a_price_are_paid_in_fitbucks_at_the_exchange_rate_when_the_player_agrees()
        {
            using (var game = new StartedGame(level: 5, coins: 150, fitBucks: 10))
            {
                // Floor 2 costs 200 coins. Without the exchange it is not bought.
                var floor = game.Get<ShoppingProvider>().DefaultShop.GetItems<FloorShopItem>().First(item => item.Id == 2);
                // Wait returns the task's result, so false means the cashier refused the purchase.
                Assert.False(game.Wait(game.Get<ICashier>().TryToBuy(floor, allowBuyForFitbucks: false)));
                Assert.False(floor.AlreadyBought);

                // With it the 50 missing coins come to 0.5 FitBucks, rounded up to 1.
                var buying = game.Get<ICashier>().TryToBuy(floor, allowBuyForFitbucks: true);

                // The purchase stays pending on the window. Waiting until OnConfirm is set makes
                // sure Confirm reaches the cashier.
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<BuyWithBucksWindowViewModel>()?.OnConfirm != null));
                var offer = Object.FindObjectOfType<BuyWithBucksWindowViewModel>();
                // The 50 missing coins at rate 0.01 make 0.5, rounded up to 1 FitBuck.
                Assert.Equal(1, offer.FitBucksAmount);
                offer.Confirm();

                // The pending task completes with true only after the confirmation.
                Assert.True(game.Wait(buying));
                Assert.True(floor.AlreadyBought);
                var wallet = game.Get<IWallet>();
                Assert.Equal(0, wallet.GetAmountOf(CurrencyType.Coins));
                // 10 FitBucks less the 1 paid leaves 9.
                Assert.Equal(9, wallet.GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
