using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Economy
{
    // A bank pack asked of the store as TryToBuyInAppItemCommand asks it once the network is up
    // (offline the game stops before the store: tests/Network/StoreRulesTests). The billing
    // stand-in answers unpaid (PaymentDeclined).
    [Collection(EngineCollection.Name)]
    public class BankTests
    {
        [Fact]
        public void A_bank_pack_the_store_answers_unpaid_fails_tells_the_player_and_grants_nothing()
        {
            using (var game = new StartedGame(level: 5, coins: 100, fitBucks: 10))
            {
                var pack = game.Get<ShoppingProvider>().DefaultShop.GetItems<BankShopItem>().First(item => item.InAppId == "coins_pack_1");
                InAppItem failed = null;
                game.Get<InAppTransactionFailed>().AddListener(item => failed = item);

                var store = game.Get<IShopPurchaseProtocol<InAppItem>>();
                Assert.True(store.InitPreview(pack, null));
                Assert.True(store.ConfirmPurchase());

                Assert.True(game.RunUntil(() => failed != null));
                Assert.Same(pack, failed);
                Assert.True(game.Get<IModalConfirmWindow>().isShown);
                var wallet = game.Get<IWallet>();
                Assert.Equal(100, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(10, wallet.GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
