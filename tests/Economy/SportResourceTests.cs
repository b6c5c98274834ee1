using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Locks;
using MyGym.Tests.Club;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class SportResourceTests
    {
        [Fact]
        public void A_bought_sport_resource_goes_to_the_storage_and_its_restock_is_skipped_for_bucks()
        {
            using (var game = ClubGame.WithSportClub(level: 8, coins: 5100, fitBucks: 200))
            {
                var wallet = game.Get<IWallet>();
                int bucks = wallet.GetAmountOf(CurrencyType.FitBucks);
                var storage = game.Get<IStorage>();

                game.Gui.hud.Get<ShopHudButton>().GetComponent<Button>().onClick.Invoke();
                var shop = game.Gui.xshop.GetComponent<ShopWindowViewModel>();
                Assert.True(game.RunUntil(() => shop.CategoriesShown));
                shop.ShowSportResources();
                var water = shop.CurrentItems.OfType<SportResourcesShopItemViewModel>().First(i => i.Data.StorableType.Id == "Sport_01");
                int held = storage.GetResourcesCount(water.Data.StorableType);
                water.OnBuyClicked();

                Assert.Equal(50, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(held + 1, storage.GetResourcesCount(water.Data.StorableType));
                Assert.IsType<TimerLock>(water.Data.GetLock());

                int skipPrice = water.Data.SkipCost.value;
                water.OnSkipClicked();

                Assert.True(game.RunUntil(() => water.Lock is NoLock));
                Assert.Equal(bucks - skipPrice, wallet.GetAmountOf(CurrencyType.FitBucks));
                Assert.Null(water.Data.SkipCost);
            }
        }
    }
}
