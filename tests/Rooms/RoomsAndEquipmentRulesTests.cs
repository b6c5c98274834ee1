using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Strange.Signals.Tutorial;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Scenarios;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using strange.extensions.injector.api;
using GalraLio.Utils;
using strange.extensions.injector.impl;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.Rooms
{
    // The rules behind buying, placing, expanding, upgrading and the storage: the player's
    // profile and wallet come from a save, the tables are the shipped configs, and the game's own
    // classes are wired the way the game mode context wires them.
    [Collection("Engine")]
    public class RoomsAndEquipmentRulesTests
    {
        [Fact]
        public void A_floor_the_player_cannot_pay_for_is_not_bought()
        {
            var game = new GameContext(level: 5, coins: 100);
            // Floor 2 costs 200 coins.
            var floor = InteriorShopItem.Prepare<FloorShopItem>(DataTables.instance.FloorShop.First(config => config.Id == 2));
            game.Binder.injector.Inject(floor);
            var cashier = game.Binder.GetInstance<ICashier>();

            bool bought = cashier.TryToBuy(floor, allowBuyForFitbucks: false).Result;

            Assert.False(bought);
            Assert.False(floor.AlreadyBought);
            Assert.Equal(100, game.Wallet.GetAmountOf(CurrencyType.Coins));
        }

        [Fact]
        public void Free_space_is_found_only_on_unlocked_cells()
        {
            Engine.Reset();
            var conductor = NewRoomConductor(new RoomCoordinates(6, 6));
            // The left half of the room (columns 0 to 2) is a locked block.
            conductor.ChangeSectorAvailability(RoomCoordinates.Zero, new RoomCoordinates(3, 6), true);

            var placement = conductor.FindFreeSpace(new RoomCoordinates(2, 2), FindPlacementOptions.None);

            Assert.True(placement.IsValid());
            Assert.True(placement.Position.x >= 3);
            Assert.True(conductor.CheckUnlockedCellsMap(placement.Position, new RoomCoordinates(2, 2)));
        }

        [Fact]
        public void Expanding_the_club_pays_the_table_cost_and_opens_the_next_block()
        {
            // The club starts at expand level 2 (one block); leaving it costs 500 coins.
            var game = new GameContext(level: 5, coins: 1000);
            var room = Room.Create(ClubSetup(), null);
            game.Binder.injector.Inject(room, false);
            int startLevel = room.ExpandLevel;

            bool expanded = room.TryExpandRequest(1);

            Assert.True(expanded);
            Assert.Equal(2, startLevel);
            Assert.Equal(3, room.ExpandLevel);
            Assert.Equal(new[] { 0, 1 }, room.Blocks.Select(block => block.Index).OrderBy(i => i));
            Assert.Equal(2 * 6 * 6, room.SizeInCells);
            Assert.Equal(500, game.Wallet.GetAmountOf(CurrencyType.Coins));
        }

        [Fact]
        public void An_upgrade_takes_the_next_levels_price()
        {
            // Upgrading the treadmill to level 1 needs player level 6, 500 coins and 2 platinum;
            // level 2 needs player level 8.
            var game = new GameContext(level: 7, coins: 2000, platinum: 5);
            var manager = new LogicEquipmentManagerGame();
            game.Binder.injector.Inject(manager);
            var save = new EquipmentSaveModel
            {
                Equipments = new List<EquipmentData>
                {
                    new EquipmentData { id = 0, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club, state = EquipmentState.Idle }
                }
            };
            ((IPersistent<EquipmentSaveModel>) manager).Deserialize(save);

            bool upgraded = manager.UpgradeEquipment(0);

            Assert.True(upgraded);
            Assert.Equal(1, manager.FindEquipment(0).upgradeLevel);
            Assert.Equal(1500, game.Wallet.GetAmountOf(CurrencyType.Coins));
            Assert.Equal(3, game.Wallet.GetAmountOf(CurrencyType.Platinum));
            Assert.Equal(UpgradeAvailabilityState.EquipmentLocked, manager.GetEquipmentUpgradeInfo(0, out _, out _));
            Assert.False(manager.UpgradeEquipment(0));
            Assert.Equal(1500, game.Wallet.GetAmountOf(CurrencyType.Coins));
        }

        [Fact]
        public void The_storage_fills_up_to_its_capacity_and_selling_frees_a_place()
        {
            // The first storage holds 50 resources.
            var game = new GameContext(level: 5, coins: 0);
            var saw = Storable.OfType<Saw>();
            var storage = game.Storage;
            storage.AddResource(saw, 48, false, new MoneyInfo("Shop", "Saw"));

            storage.AddResource(saw, 5, false, new MoneyInfo("Shop", "Saw"));

            Assert.Equal(50, storage.GetResourcesCount(saw));
            Assert.True(storage.IsFull);
            Assert.False(storage.AddResource(saw, 1, false, new MoneyInfo("Shop", "Saw")));

            Assert.True(storage.SpendResource(saw, new MoneyInfo("Sell", "Saw"), 1, force: false));
            Assert.Equal(49, storage.GetResourcesCount(saw));
            Assert.Equal(1, storage.CapacityAvailable);
        }

        #region Set-up

        /// <summary>
        /// The game mode context's bindings for the services these rules use (the others, which
        /// they never reach, are bound to nothing), with the player loaded from a save: profile
        /// level, wallet balances and an empty storage.
        /// </summary>
        private class GameContext
        {
            public GameContext(int level, int coins, int platinum = 0)
            {
                LoadShippedConfigs();

                var binder = new InjectionBinder();
                Binder = binder;
                binder.Bind<IInjectionBinder>().ToValue(binder);

                // Logic components and the analytics.
                binder.Bind<ICoroutineProvider>().ToValue(null);
                binder.Bind<ICoroutineProvider>().ToValue(null).ToName("Global");
                binder.Bind<GalraLio.MyGym.Logic.Core.Game>().ToValue(null);
                binder.Bind<Session>().ToValue(null);
                binder.Bind<IAnalytics>().ToValue(new AnalyticsManager());
                binder.Bind<SaveRequested>().ToSingleton();
                binder.Bind<GameModeContextRemoved>().ToSingleton();
                binder.Bind<LogicComponentStartedSignal>().ToSingleton();

                // Player profile, wallet and storage.
                binder.Bind<LevelUpSignal>().ToSingleton();
                binder.Bind<LevelLoaded>().ToSingleton();
                binder.Bind<FitPointsUpdated>().ToSingleton();
                binder.Bind<ExperienceChanged>().ToSingleton();
                binder.Bind<ApplicationPausedSignal>().ToSingleton();
                binder.Bind<TransactionalSaveRequested>().ToSingleton();
                binder.Bind<InAppTransactionSuccessful>().ToSingleton();
                binder.Bind<AccountValueChanged>().ToSingleton();
                binder.Bind<StorageUpdatedSignal>().ToSingleton();
                binder.Bind<IAccountFactory>().To<StrangeAccountFactory>().ToSingleton();
                binder.Bind<IWallet>().To<Wallet>().ToSingleton();
                binder.Bind<IStorage>().To<Storage>().ToSingleton();
                binder.Bind<LogicTutorial>().ToSingleton();
                binder.Bind<GameStarted>().ToSingleton();
                binder.Bind<ChangeSaveBehaviour>().ToSingleton();
                binder.Bind<ForceTutorialStart>().ToSingleton();
                binder.Bind<TutorialStateProvider>().ToSingleton();
                binder.Bind<ITutorialsProvider>().ToValue(null);
                binder.Bind<IScenarioRunner>().ToValue(null);
                binder.Bind<IPlayerProfileManager>().Bind<ILogicPlayerProfile>().ToValue(new LogicPlayerProfileGame());
                binder.Bind<ISocialManager>().ToValue(null);
                binder.Bind<IServerApi>().ToValue(null);
                binder.Bind<IRewarder>().ToValue(null);
                binder.Bind<LogicQuests>().ToValue(null);

                // Shop, rooms and equipment.
                binder.Bind<ItemBought>().ToSingleton();
                binder.Bind<NewItemsCountUpdated>().ToSingleton();
                binder.Bind<IModalDialog>().ToValue(null);
                binder.Bind<ICashier>().To<Cashier>().ToSingleton();
                binder.Bind<ShoppingProvider>().ToSingleton();
                binder.Bind<ISkipStrategy>().To<DefaultSkipStrategy>().ToSingleton();
                binder.Bind<IDateTime>().To<RealDateTime>().ToSingleton();
                binder.Bind<IResourcesProvider>().To<LocalResourcesProvider>().ToSingleton();
                binder.Bind<EquipmentStateChanged>().ToSingleton();
                binder.Bind<Equipment>().To<Equipment>();
                binder.Bind<IPersonManager>().ToValue(null);
                binder.Bind<IRoomManager>().ToValue(null);
                binder.Bind<IEquipmentManager>().ToValue(null);

                Wallet = (Wallet) binder.GetInstance<IWallet>();
                Wallet.Deserialize(new WalletSaveModel
                {
                    Accounts = new List<AccountSaveModel>
                    {
                        new AccountSaveModel { Type = CurrencyType.Coins, Amount = coins },
                        new AccountSaveModel { Type = CurrencyType.Platinum, Amount = platinum }
                    }
                });

                Storage = (Storage) binder.GetInstance<IStorage>();
                ((IPersistent) Storage).InitDefaultData();

                var profile = binder.GetInstance<IPlayerProfileManager>();
                ((IPersistent<ProfileSaveModel>) profile).Deserialize(new ProfileSaveModel
                {
                    data = new PlayerProfileData { level = level }
                });

                ((IPersistent<ShopSaveModel>) binder.GetInstance<ShoppingProvider>()).Deserialize(new ShopSaveModel());
            }

            public InjectionBinder Binder { get; }

            public Wallet Wallet { get; }

            public Storage Storage { get; }

            /// <summary>
            /// The shipped configs, read the way ApplyFetchedConfigsCommand reads them.
            /// </summary>
            private static void LoadShippedConfigs()
            {
                Storable.StorablesFactory = new StorablesFactory();
                var shipped = new ConfigFetcher { ServiceWrapper = new ResourcesConfigWrapper() };
                shipped.Fetch().Wait();
                shipped.Activate();

                var filler = new ConfigTypeFiller
                {
                    FillerFactory = new ConfigPropertyFillerFactory
                    {
                        ConfigApplier = new BackedUpConfigApplier { Primary = shipped, Secondary = shipped },
                        Parser = new Parser()
                    },
                    PostProcessorsFactory = new PostProcessorsFactory()
                };

                var currencies = new CurrencyFactory();
                CurrencyExt.CurrencyFactory = currencies;
                DataTables.instance.CurrencyFactory = currencies;
                filler.Fill(DataTables.instance);
            }
        }

        /// <summary>
        /// The club as its room conductor sets it up: a 3x3 grid of 6x6 blocks.
        /// </summary>
        private static RoomSetupData ClubSetup()
        {
            return new RoomSetupData
            {
                roomType = RoomType.Club,
                name = "Club",
                roomExpandMode = RoomExpandMode.BlockGrid,
                blockSize = 6,
                maxSizeInBlocks = new RoomCoordinates(3, 3),
                initialSizeInCells = new RoomCoordinates(18, 18),
                maxSizeInCells = new RoomCoordinates(18, 18),
                floorTilesCount = 3
            };
        }

        /// <summary>
        /// A room conductor of the given size, its set-up filled as the editor fills it.
        /// </summary>
        private static RoomConductor NewRoomConductor(RoomCoordinates size)
        {
            var roomObject = new GameObject("Club");
            roomObject.SetActive(false);
            var conductor = roomObject.AddComponent<RoomConductor>();
            var setup = new RoomSetupData { roomType = RoomType.Club, name = "Club", initialSizeInCells = size, maxSizeInCells = size };
            typeof(RoomConductor).GetField("roomSetupData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(conductor, setup);
            conductor.zones = new RoomZone[0];
            roomObject.SetActive(true);
            return conductor;
        }

        #endregion
    }
}
