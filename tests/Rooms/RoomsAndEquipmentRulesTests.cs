using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.Rooms;
using MyGym.Tests.Start;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.Rooms
{
    // The rules behind placing, expanding, upgrading and the storage, in the started game:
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

        [Fact]
        public void Expanding_the_club_pays_the_table_cost_and_opens_the_next_block()
        {
            // The club starts at expand level 2 (one block); leaving it costs 500 coins.
            using (var game = new StartedGame(level: 5, coins: 1000))
            {
                var room = game.Get<IRoomManager>().AllRooms.First(r => r.Type == RoomType.Club);
                int startLevel = room.ExpandLevel;

                bool expanded = room.TryExpandRequest(1);

                Assert.True(expanded);
                Assert.True(game.RunUntil(() => room.ExpandLevel == 3));
                Assert.Equal(2, startLevel);
                Assert.Equal(new[] { 0, 1 }, room.Blocks.Select(block => block.Index).OrderBy(i => i));
                Assert.Equal(2 * 6 * 6, room.SizeInCells);
                Assert.Equal(500, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
            }
        }

        [Fact]
        public void An_upgrade_takes_the_next_levels_price()
        {
            // Upgrading the treadmill to level 1 needs player level 6, 500 coins and 2 platinum;
            // level 2 needs player level 8.
            using (var game = new StartedGame(level: 7, coins: 2000, platinum: 5))
            {
                // A treadmill in the club, as the save holds it.
                var manager = (LogicEquipmentManagerGame) game.Get<IEquipmentManager>();
                ((IPersistent<EquipmentSaveModel>) manager).Deserialize(new EquipmentSaveModel
                {
                    Equipments = new List<EquipmentData>
                    {
                        new EquipmentData { id = 10, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club, state = EquipmentState.Idle }
                    }
                });
                var wallet = game.Get<IWallet>();

                bool upgraded = manager.UpgradeEquipment(10);

                Assert.True(upgraded);
                Assert.Equal(1, manager.FindEquipment(10).upgradeLevel);
                Assert.Equal(1500, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.Equal(3, wallet.GetAmountOf(CurrencyType.Platinum));
                Assert.Equal(UpgradeAvailabilityState.EquipmentLocked, manager.GetEquipmentUpgradeInfo(10, out _, out _));
                Assert.False(manager.UpgradeEquipment(10));
                Assert.Equal(1500, wallet.GetAmountOf(CurrencyType.Coins));
            }
        }

        [Fact]
        public void The_storage_fills_up_to_its_capacity_and_selling_frees_a_place()
        {
            using (var game = new StartedGame(level: 5))
            {
                var saw = Storable.OfType<Saw>();
                var storage = game.Get<IStorage>();
                int held = storage.GetResourcesCount(saw);
                int free = storage.CapacityAvailable;
                storage.AddResource(saw, free - 2, false, new MoneyInfo("Shop", "Saw"));

                storage.AddResource(saw, 5, false, new MoneyInfo("Shop", "Saw"));

                Assert.Equal(held + free, storage.GetResourcesCount(saw));
                Assert.True(storage.IsFull);
                Assert.False(storage.AddResource(saw, 1, false, new MoneyInfo("Shop", "Saw")));

                Assert.True(storage.SpendResource(saw, new MoneyInfo("Sell", "Saw"), 1, force: false));
                Assert.Equal(held + free - 1, storage.GetResourcesCount(saw));
                Assert.Equal(1, storage.CapacityAvailable);
            }
        }
    }
}
