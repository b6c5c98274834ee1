using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Economy
{
    // A bank pack asked of the store as TryToBuyInAppItemCommand asks it once the network is up
    // (offline the game stops before the store: tests/Network/StoreRulesTests). The billing
    // stand-in answers unpaid (PaymentDeclined).
    [Collection(EngineCollection.Name)]
    public class BankTests
    {
        // Job 5: the HUD's FitBucks button opens the bank on the FitBucks packs.
        [Fact]
        public void The_huds_fitbucks_button_opens_the_bank_on_the_fitbucks_packs()
        {
            using (var game = new StartedGame(level: 5))
            {
                game.Gui.hud.GetAll<CurrencyHudButton>().Single(button => button.Currency == CurrencyType.FitBucks).GetComponent<Button>().onClick.Invoke();

                // Offline the bank then closes at once and tells the player so; it had listed the packs.
                BankViewModel bank = null;
                Assert.True(game.RunUntil(() => (bank = bank ?? Object.FindObjectOfType<BankViewModel>())?.Items.Count > 0));
                Assert.All(bank.Items, item => Assert.Equal(CurrencyType.FitBucks, item.Value.Single().Type));
            }
        }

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
