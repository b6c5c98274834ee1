using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Economy
{
    // The bank. Its packs are asked of the store once the network is up (offline the game
    // stops before the store: tests/Network/StoreRulesTests). The billing stand-in answers unpaid
    // (PaymentDeclined).
    [Collection(EngineCollection.Name)]
    public class BankTests
    {
        // The HUD's FitBucks button opens the bank on the FitBucks packs.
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

        // Online, the bank stays open; a pack tapped there waits in the purchase window, which
        // closes when the store answers unpaid, and the player is told so; nothing is granted.
        [Fact]
        public void A_bank_pack_the_store_answers_unpaid_fails_tells_the_player_and_grants_nothing()
        {
            using (ServerStandIn.Start())
            using (var game = new StartedGame(level: 5, coins: 100, fitBucks: 10))
            {
                var errors = new List<string>();
                Application.LogCallback onLog = (message, stack, type) =>
                {
                    if (type == LogType.Exception || type == LogType.Error) errors.Add(message);
                };
                Application.logMessageReceived += onLog;
                int shown = 0;
                try
                {
                    game.Gui.hud.GetAll<CurrencyHudButton>().Single(button => button.Currency == CurrencyType.Coins).GetComponent<Button>().onClick.Invoke();
                    BankViewModel bank = null;
                    Assert.True(game.RunUntil(() => (bank = bank ?? Object.FindObjectOfType<BankViewModel>())?.Items.Count > 0 && game.Gui.windows.GetCurrentType() is Bank));
                    InAppItem failed = null;
                    game.Get<InAppTransactionFailed>().AddListener(item => failed = item);

                    bank.Items.First().OnClick();
                    Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is InApp));
                    shown = game.Host.Frames;
                    Assert.True(game.RunUntil(() => failed != null && !(game.Gui.windows.GetCurrentType() is InApp)));
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                }

                // It closes on the store's answer, not on its ten-second timeout.
                Assert.True(game.Host.Frames - shown < 2 * 30);
                Assert.Empty(errors);
                Assert.True(game.Get<IModalConfirmWindow>().isShown);
                var wallet = game.Get<IWallet>();
                Assert.Equal(100, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(10, wallet.GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
