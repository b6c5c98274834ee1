using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Storables.Views;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.HUD.ExerciseSelector;
using MyGym.Tests.Economy;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Rooms
{
    // Expanding, upgrading and the storage as the player taps them, and the rule behind placing:
    // the player's level and money come from a save, the tables are the shipped configs.
    [Collection(EngineCollection.Name)]
    public class RoomsAndEquipmentRulesTests
    {
        [Fact]
        public void Free_space_is_found_only_on_unlocked_cells()
        {
            using (var game = new StartedGame())
            {
                // The club opens with one block of its 3 x 3 grid; the others are locked.
                var club = GameObject.Find("Club").GetComponent<RoomConductor>();
                Assert.True(club.IsSectorLocked(new RoomCoordinates(12, 12), new RoomCoordinates(6, 6)));

                var placement = club.FindFreeSpace(new RoomCoordinates(2, 2), FindPlacementOptions.None);

                Assert.True(placement.IsValid());
                Assert.True(club.CheckUnlockedCellsMap(placement.Position, new RoomCoordinates(2, 2)));
            }
        }

        // The expand sign on a locked block beside the club's first one opens the expand
        // window; its buy button pays the table's 500 coins and opens that block.
        [Fact]
        public void The_expand_sign_opens_the_next_block_of_the_club_for_the_table_cost()
        {
            using (var game = new StartedGame(level: 2, coins: 1000))
            {
                var room = game.Get<IRoomManager>().Get(RoomType.Club);
                var sign = Object.FindObjectsOfType<UnblockableCell>().Single(cell => cell.BlockIndex == 1);

                sign.OnPointerClick(new PointerEventData(null));
                Assert.True(game.RunUntil(() => game.Gui.buyWithResources.isVisible));
                bool signsUpdated = false;
                game.Get<IRoomManager>().onRoomsExpandAvailabilityUpdatedEvent += () => signsUpdated = true;
                game.Gui.buyWithResources.btnBuyTransform.GetComponent<Button>().onClick.Invoke();

                Assert.True(game.RunUntil(() => room.ExpandLevel == 3 && signsUpdated));
                Assert.Equal(new[] { 0, 1 }, room.Blocks.Select(block => block.Index).OrderBy(i => i));
                Assert.Equal(2 * 6 * 6, room.SizeInCells);
                Assert.Equal(500, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));

                // The next expand opens at level 4: a sign tapped says so.
                Object.FindObjectsOfType<UnblockableCell>().Single(cell => cell.BlockIndex == 2).OnPointerClick(new PointerEventData(null));
                Assert.True(game.RunUntil(() => game.Gui.confirmWnd.isVisible));
                Assert.Contains(Loc.Get("cannotExpandBlockLevelMessage", 4), game.Gui.confirmWnd.GetComponentsInChildren<Text>().Select(text => text.text));
            }
        }

        // A tap on the treadmill shows its exercise panel; the panel's upgrade button opens
        // the upgrade window, whose button asks FitBucks for the platinum missing of level 1's 500
        // coins and 2 platinum, and the confirm pays the price. Level 2 needs player level 8, so
        // the window then offers no upgrade.
        [Fact]
        public void The_treadmills_upgrade_button_takes_the_next_levels_price()
        {
            using (var game = new StartedGame(level: 7, coins: 2000, fitBucks: 20, platinum: 1))
            {
                SavedGym.WithEquipment(game, new EquipmentData { id = 10, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club, state = EquipmentState.Idle });
                var manager = game.Get<IEquipmentManager>();
                var presenter = Object.FindObjectOfType<PresentationEquipmentManagerGame>();
                var upgradeWindow = game.Gui.upgradeEquipment;
                var wallet = game.Get<IWallet>();

                ((EquipmentActor) presenter.GetEquipmentActor(10)).OnPointerClick(new PointerEventData(null));
                Assert.True(game.RunUntil(() => game.Gui.hud.exerciseSelectorPanel.upgrade.gameObject.activeSelf));
                game.Gui.hud.exerciseSelectorPanel.upgrade.itemButton.GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => upgradeWindow.isVisible));
                upgradeWindow.transform.Find("upgradeButton").GetComponent<Button>().onClick.Invoke();
                // The missing platinum at the resource shop's price of 5 FitBucks.
                Assert.True(game.Gui.confirmWithBucks.isVisible);
                Assert.Equal("5", game.Gui.confirmWithBucks.transform.Find("bucksText").GetComponent<Text>().text);
                game.Gui.confirmWithBucks.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();

                Assert.Equal(1, manager.FindEquipment(10).upgradeLevel);
                Assert.Equal(1500, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(0, wallet.GetAmountOf(CurrencyType.Platinum));
                Assert.Equal(20 - 5, wallet.GetAmountOf(CurrencyType.FitBucks));

                game.Gui.hud.exerciseSelectorPanel.upgrade.itemButton.GetComponent<Button>().onClick.Invoke();
                Assert.True(game.RunUntil(() => upgradeWindow.isVisible));
                Assert.False(upgradeWindow.transform.Find("upgradeButton").GetComponent<Button>().interactable);
                // Level 1 shows one star.
                Assert.Single(upgradeWindow.GetComponentInChildren<StarsIcon>(true).transform.Cast<Transform>(), star => star.gameObject.activeSelf);
            }
        }

        // A storage full of saws takes no more; the HUD's storage button opens it, asking
        // for an upgrade; a tap on the saws in selling mode sells one for half its price and frees
        // a place, and the upgrade button opens the expand window whose buy button raises the
        // capacity to the next step.
        [Fact]
        public void The_storage_window_sells_a_saw_and_upgrades_the_capacity()
        {
            using (var game = new StartedGame(level: 5, coins: 5000, fitBucks: 100))
            {
                var storage = game.Get<IStorage>();
                var saw = Storable.OfType<Saw>();
                storage.AddResource(saw, storage.CapacityAvailable, false, new MoneyInfo("Shop", "Saw"));
                Assert.False(storage.AddResource(saw, 1, false, new MoneyInfo("Shop", "Saw")));
                int held = storage.GetResourcesCount(saw);
                var wallet = game.Get<IWallet>();
                int coins = wallet.GetAmountOf(CurrencyType.Coins);
                int capacity = storage.Capacity;

                game.Gui.hud.Get<StorageHudButton>().GetComponent<Button>().onClick.Invoke();
                StorageWindowViewModel window = null;
                Assert.True(game.RunUntil(() => (window = Object.FindObjectOfType<StorageWindowViewModel>()) != null && window.Content.Count > 0));
                var saws = window.Content.Single(item => item.Resource.Type == saw);
                Assert.Equal(held, saws.Resource.Amount);
                Assert.True(window.NeedsUpgrade);

                window.SwitchSellingMode();
                saws.Callback();

                Assert.Equal(held - 1, storage.GetResourcesCount(saw));
                Assert.Equal(1, storage.CapacityAvailable);
                Assert.Equal(coins + saws.SellPrice, wallet.GetAmountOf(CurrencyType.Coins));

                window.Upgrade();
                Assert.True(game.RunUntil(() => game.Gui.buyWithResources.isVisible));
                game.Gui.buyWithResources.btnBuyTransform.GetComponent<Button>().onClick.Invoke();

                Assert.True(game.RunUntil(() => storage.Capacity > capacity));
                // 50 -> 75 takes 2 saws, a helmet and ink (the last two bought with bucks).
                Assert.Equal(75, storage.Capacity);
                Assert.Equal(held - 3, storage.GetResourcesCount(saw));
                Assert.True(wallet.GetAmountOf(CurrencyType.FitBucks) < 100);
                // The HUD's storage button shows the new capacity.
                Assert.Equal($"{storage.CountTotal}/75", game.Gui.hud.Get<StorageHudButton>().transform.Find("count").GetComponent<Text>().text);
            }
        }
    }
}
