/*
 * Two checks on sport resources. The first buys Sport_01 in the shop of a built sport club and
 * expects 50 coins left, one more unit stored and a timer lock. It then pays the skip cost in
 * FitBucks to clear the lock. The second spends a cost of three Sport_02 units with none stored
 * and FitBucks allowed, and expects three times the resource's Bucks price to be taken.
 */
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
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
                // FitBucks are read before buying, so the skip's charge can be checked on its own.
                int bucks = wallet.GetAmountOf(CurrencyType.FitBucks);
                var storage = game.Get<IStorage>();

                game.Gui.hud.Get<ShopHudButton>().GetComponent<Button>().onClick.Invoke();
                var shop = game.Gui.xshop.GetComponent<ShopWindowViewModel>();
                // The shop shows its categories some time after opening, so the test waits for
                // CategoriesShown before choosing one.
                Assert.True(game.RunUntil(() => shop.CategoriesShown));
                shop.ShowSportResources();
                var water = shop.CurrentItems.OfType<SportResourcesShopItemViewModel>().First(i => i.Data.StorableType.Id == "Sport_01");
                int held = storage.GetResourcesCount(water.Data.StorableType);
                water.OnBuyClicked();

                // The check is absolute: 50 coins must remain of the 5100 given at start.
                Assert.Equal(50, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(held + 1, storage.GetResourcesCount(water.Data.StorableType));
                Assert.IsType<TimerLock>(water.Data.GetLock());

                // SkipCost is read before skipping because it becomes null afterwards, as the last
                // check asserts.
                int skipPrice = water.Data.SkipCost.value;
                water.OnSkipClicked();

                // The view model's Lock is polled until it turns into NoLock.
                Assert.True(game.RunUntil(() => water.Lock is NoLock));
                Assert.Equal(bucks - skipPrice, wallet.GetAmountOf(CurrencyType.FitBucks));
                Assert.Null(water.Data.SkipCost);
            }
        }

        // With none held, a cost of 3 of a sport resource, spent as the training dialog's confirm
        // spends (FitBucks allowed), charges its Bucks for each missing unit: 3 x its Bucks.
        [Fact]
        public void Three_missing_sport_resources_are_charged_their_bucks_price_each()
        {
            using (var game = new StartedGame(level: 8, fitBucks: 100))
            {
                // The resource is taken from the data table so that its Bucks price drives the
                // expected charge.
                var helmet = DataTables.instance.sportResources.First(r => r.Id.Id == "Sport_02");
                Assert.Equal(0, game.Get<IStorage>().GetResourcesCount(helmet.Id));
                var wallet = game.Get<IWallet>();
                int bucks = wallet.GetAmountOf(CurrencyType.FitBucks);
                // ResourcesOnly makes the cost consist only of the three units added next.
                var cost = new Cost { type = Cost.CostType.ResourcesOnly };
                cost.AddResource(helmet.Id, 3);

                // The last argument allows FitBucks. With nothing stored, every unit is paid in
                // FitBucks; for example, a Bucks price of 4 takes 12.
                Assert.True(game.Get<IPlayerProfileManager>().SpendMoney(cost.ToItemPrice(), new MoneyInfo("SportClub", "Training"), true));

                Assert.Equal(bucks - 3 * helmet.Bucks, wallet.GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
