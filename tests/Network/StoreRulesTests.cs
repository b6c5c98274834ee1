using System.Linq;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using Xunit;

namespace MyGym.Tests.Network
{
    // Real-money packs of the bank: the billing stand-in answers every purchase unpaid.
    [Collection(NetworkGameCollection.Name)]
    public class StoreRulesTests
    {
        [Fact]
        public void An_unpaid_bank_purchase_fails_grants_nothing_and_tells_the_player()
        {
            using (var game = new NetworkGame())
            {
                game.LoadPlayer(level: 5, coins: 100, fitBucks: 10);

                // The start: InitializeInAppStoreCommand, the in-app processor and the shops.
                game.Get<IIapStore>().Init();
                game.Prepared<InAppPurchasesProcessor>();
                var shopping = game.Prepared<ShoppingProvider>();
                shopping.PrepareShops();
                var pack = shopping.DefaultShop.GetItems<BankShopItem>().First(item => item.InAppId == "coins_pack_1");

                InAppItem failed = null;
                game.Get<InAppTransactionFailed>().AddListener(item => failed = item);

                // The bank card's tap (BankItemViewModel).
                game.Get<TryToBuyInAppItem>().Dispatch(pack);
                game.RunUntil(() => failed != null);

                Assert.Same(pack, failed);
                // PurchaseFailedCommand tells the player in a dialog.
                Assert.True(game.Get<IModalConfirmWindow>().isShown);
                var wallet = game.Get<IWallet>();
                Assert.Equal(100, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(10, wallet.GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
