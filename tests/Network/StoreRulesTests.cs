using System.Linq;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Network
{
    // Real-money packs of the bank: with no game server the network status is failed, so the game
    // does not go to the store; it tells the player (the internet indicator's dialog) and grants
    // nothing.
    [Collection(EngineCollection.Name)]
    public class StoreRulesTests
    {
        [Fact]
        public void A_bank_purchase_while_offline_is_refused_grants_nothing_and_tells_the_player()
        {
            using (var game = new StartedGame(level: 5, coins: 100, fitBucks: 10))
            {
                var pack = game.Get<ShoppingProvider>().DefaultShop.GetItems<BankShopItem>().First(item => item.InAppId == "coins_pack_1");
                bool storeAsked = false;
                game.Get<InAppTransactionFailed>().AddListener(item => storeAsked = true);
                game.Get<InAppTransactionSuccessful>().AddListener(item => storeAsked = true);

                // The bank card's tap (BankItemViewModel).
                game.Get<TryToBuyInAppItem>().Dispatch(pack);

                Assert.True(game.RunUntil(() => game.Gui.confirmWnd.isVisible));
                Assert.Equal("No connection to the server", game.Gui.confirmWnd.transform.Find("headerText").GetComponent<Text>().text);
                Assert.False(storeAsked);
                var wallet = game.Get<IWallet>();
                Assert.Equal(100, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(10, wallet.GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
