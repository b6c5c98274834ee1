using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI.Juice;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.OverheadUI.Components.Juice;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Persons
{
    // The juice bar, as the player runs it: a tap on the bar opens the juice window, where
    // the apple juice's recipe dragged onto the order slots with no apples asks for them in
    // FitBucks; the apple tree's icon harvests its fruits into the storage, and the recipe dragged
    // again is made from them. The first order is skipped for its price; once the second is done
    // (the player comes back later) the juice cloud over the bar collects it into the storage. A
    // juicer then comes to the bar, sits and shows his order; the player taps it and drags the order
    // onto its drop target: the juice leaves the storage and, once he has drunk it, the order's
    // coins are paid.
    [Collection(EngineCollection.Name)]
    public class JuiceBarTests
    {
        // The player builds the bar (its building skipped) and is taken into it.
        private static void BuildTheBar(StartedGame game)
        {
            var room = game.Get<IRoomManager>().Get<JuiceBarRoom>();
            Assert.True(room.TryUnlockRequest());
            Assert.Equal(SkipResult.Skipped, game.Wait(room.TrySkipAsync()));
            var club = Object.FindObjectOfType<RoomsPresenterGame>() as IClubInteractionProvider;
            Assert.True(game.RunUntil(() => club.activeRoomName == RoomType.JuiceBar.ToString()));
        }

        [Fact]
        public void The_harvested_apples_make_an_apple_juice_that_the_cloud_collects_and_a_juicer_is_served()
        {
            using (var game = new StartedGame(level: 5, coins: 2000, fitBucks: 100))
            {
                BuildTheBar(game);
                var storage = game.Get<IStorage>();
                var juiceBar = game.Get<LogicJuiceBar>();
                var recipe = DataTables.instance.juiceRecipes.First(r => r.id == Storable.OfType<AppleJuice>());
                int apples = DataTables.instance.fruitTrees.First(tree => tree.name == "AppleTree").maxFruits;

                GameObject.Find("Bar").GetComponent<EventTrigger>().OnPointerClick(null);
                var window = game.Gui.makeJuice;
                Assert.True(game.RunUntil(() => window.isVisible));
                var drag = window.recipes[juiceBar.availableJuices.IndexOf(recipe.id)].dragHandler;
                System.Action dropRecipe = () =>
                {
                    drag.OnBeginDrag(new PointerEventData(null));
                    window.GetComponentInChildren<JuiceDropHandler>().OnDrop(new PointerEventData(null));
                    drag.OnEndDrag(new PointerEventData(null));
                };

                // With no apples the order is refused: the player is offered the missing apples
                // for FitBucks, and his confirm buys them and makes the order.
                var wallet = game.Get<IWallet>();
                int fitBucks = wallet.GetAmountOf(CurrencyType.FitBucks);
                dropRecipe();
                Assert.True(game.RunUntil(() => game.Gui.confirmWithBucks.isVisible));
                Assert.Empty(juiceBar.Orders);
                game.Gui.confirmWithBucks.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();
                Assert.Single(juiceBar.Orders);
                Assert.True(wallet.GetAmountOf(CurrencyType.FitBucks) < fitBucks);

                Object.FindObjectsOfType<SingleActionIcon>().Single(icon => icon.name.StartsWith("fruitTreeOverheadIconPrefab")).onClick.Invoke();
                Assert.Equal(apples, storage.GetResourcesCount(Storable.OfType<Apple>()));
                dropRecipe();
                Assert.True(game.RunUntil(() => juiceBar.Orders.Count == 2));
                Assert.Equal(recipe.id, juiceBar.Orders[0].Type);
                Assert.Equal(apples - recipe.count_1, storage.GetResourcesCount(Storable.OfType<Apple>()));

                // The first order's skip button pays its price and brings its juice in.
                fitBucks = wallet.GetAmountOf(CurrencyType.FitBucks);
                int skipCost = juiceBar.Orders[0].SkipCost.value;
                Assert.True(skipCost > 0);
                window.orderViews[0].btnSkip.onClick.Invoke();
                Assert.Equal(fitBucks - skipCost, wallet.GetAmountOf(CurrencyType.FitBucks));
                Assert.Equal(1, storage.GetResourcesCount(Storable.OfType<AppleJuice>()));

                game.ComeBack(hoursLater: 0.1f);
                Object.FindObjectOfType<BarJuiceCloudView>().btn.onClick.Invoke();

                Assert.Equal(2, game.Get<IStorage>().GetResourcesCount(Storable.OfType<AppleJuice>()));
                Assert.Empty(game.Get<LogicJuiceBar>().Orders);

                PersonJuicer juicer = null;
                Assert.True(game.RunUntil(() => (juicer = game.Get<IPersonManager>().persons.Values.OfType<PersonJuicer>()
                    .FirstOrDefault(j => j.state == PersonState.Workout)) != null));
                var quest = juicer.juiceQuest;
                wallet = game.Get<IWallet>();
                int coins = wallet.GetAmountOf(CurrencyType.Coins);
                Object.FindObjectsOfType<SingleActionIcon>().Single(icon => icon.name.StartsWith("characterOrderIconPrefab")).onClick.Invoke();
                var order = JuicerOrderIcon.instance;
                order.dragHandler.OnBeginDrag(new PointerEventData(null));
                order.dropHandler.OnDrop(new PointerEventData(null));
                order.dragHandler.OnEndDrag(new PointerEventData(null));

                Assert.Equal(1, game.Get<IStorage>().GetResourcesCount(Storable.OfType<AppleJuice>()));
                // The player skips his drinking.
                Assert.True(game.RunUntil(() => juicer.state == PersonState.Workout));
                game.Wait(juicer.TrySkipAsync(null));
                Assert.True(game.RunUntil(() => quest.Claimed));
                var reward = quest.Reward.coins;
                Assert.InRange(wallet.GetAmountOf(CurrencyType.Coins) - coins, reward.BaseReward.Amount + reward.BonusMinReward,
                    reward.BaseReward.Amount + reward.BonusMaxReward);
            }
        }

        [Fact]
        public void An_apple_grows_on_time_after_a_harvest_while_the_tree_regrows()
        {
            using (var game = new StartedGame(level: 5, coins: 2000, fitBucks: 100))
            {
                // The bar is built and its apple tree (6 apples, 600 s each) is full; the player
                // harvests it, comes back 900 s later to one apple and harvests that too.
                BuildTheBar(game);
                Assert.True(game.RunUntil(() => game.Get<LogicJuiceBar>().FruitTrees["AppleTree"].IsAtCap));
                Assert.Equal(6, game.Get<LogicJuiceBar>().CollectFruitsFromTree("AppleTree"));
                game.ComeBack(hoursLater: 900f / 3600);
                Assert.Equal(1, game.Get<LogicJuiceBar>().CollectFruitsFromTree("AppleTree"));

                // 330 s later the next apple is there (the half apple grown before that harvest
                // counts), and its wait shown is at most one apple's time.
                game.ComeBack(hoursLater: (900f + 330f) / 3600);
                var tree = game.Get<LogicJuiceBar>().FruitTrees["AppleTree"];
                Assert.Equal(1, tree.NumFruits);
                Assert.InRange(tree.TimeLeft, 0f, tree.TotalTime);
            }
        }

        [Fact]
        public void The_juice_cloud_collects_the_finished_orders_and_leaves_the_one_being_made()
        {
            using (var game = new StartedGame(level: 5, coins: 2000, fitBucks: 100))
            {
                // The player builds the bar, buys a third order slot and orders three apple juices;
                // the first and the last are done, the middle one is still being made.
                BuildTheBar(game);
                GameObject.Find("Bar").GetComponent<EventTrigger>().OnPointerClick(null);
                Assert.True(game.RunUntil(() => game.Gui.makeJuice.isVisible));
                var juiceBar = game.Get<LogicJuiceBar>();
                var storage = game.Get<IStorage>();
                var recipe = DataTables.instance.juiceRecipes.First(r => r.id == Storable.OfType<AppleJuice>());
                juiceBar.OnOrderSlotUnlockClick();
                storage.AddResource(Storable.OfType<Apple>(), 3 * recipe.count_1, false, new MoneyInfo("Shop", "Apple"));
                for (int i = 0; i < 3; i++)
                    Assert.True(juiceBar.Make(recipe));
                var pending = juiceBar.Orders[1];
                juiceBar.Orders[0].Time.FastForward(juiceBar.Orders[0].TimeLeft);
                juiceBar.Orders[2].Time.FastForward(juiceBar.Orders[2].TimeLeft);
                int juices = storage.GetResourcesCount(Storable.OfType<AppleJuice>());

                // The cloud over the bar brings in the two done juices only.
                Object.FindObjectOfType<BarJuiceCloudView>().btn.onClick.Invoke();

                Assert.Same(pending, Assert.Single(juiceBar.Orders));
                Assert.Equal(juices + 2, storage.GetResourcesCount(Storable.OfType<AppleJuice>()));
            }
        }
    }
}
