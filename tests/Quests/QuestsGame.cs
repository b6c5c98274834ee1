using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Strange.Signals.Tutorial;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Scenarios;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.WheelOfFortune;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.Rewards;
using GalraLio.Utils;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;

namespace MyGym.Tests.Quests
{
    // The quest parts of the game mode context: the shipped tables read the way
    // ApplyFetchedConfigsCommand reads them, the quest bindings of GameModeContext, and the
    // player's profile, wallet, storage and rewarder loaded from a save. The services no quest rule
    // here reaches (rooms, persons, trainers, the juice bar...) are bound to nothing.
    internal sealed class QuestsGame : IDisposable
    {
        public QuestsGame(int level, int coins = 0, bool prepareQuests = true)
        {
            Engine.Reset();
            LoadShippedConfigs();
            new GameObject("Sound").AddComponent<Sound>();
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Scenarios = new GameObject("Active Scenarios");

            var binder = new InjectionBinder();
            Binder = binder;
            binder.Bind<IInjectionBinder>().ToValue(binder);

            // Logic components, time and analytics.
            Coroutiner = new GameObject("GameModeRoot").AddComponent<CoroutinerContextView>();
            binder.Bind<ICoroutineProvider>().ToValue(Coroutiner);
            binder.Bind<ICoroutineProvider>().ToValue(null).ToName("Global");
            binder.Bind<Session>().ToValue(null);
            binder.Bind<SwitchGameState>().ToSingleton();
            binder.Bind<ReloadGameCompletely>().ToSingleton();
            binder.Bind<ApplicationPausedSignal>().ToSingleton();
            binder.Bind<Game>().ToSingleton();
            binder.Bind<IAnalytics>().ToValue(new AnalyticsManager());
            binder.Bind<SaveRequested>().ToSingleton();
            binder.Bind<GameStarted>().ToSingleton();
            binder.Bind<GameModeContextRemoved>().ToSingleton();
            binder.Bind<LogicComponentStartedSignal>().ToSingleton();
            binder.Bind<IDateTime>().To<RealDateTime>().ToSingleton();
            binder.Bind<NewDayStarted>().ToSingleton();
            binder.Bind<NextDayDetector>().ToSingleton();
            binder.Bind<CurrencyFactory>().ToValue(DataTables.instance.CurrencyFactory);
            binder.Bind<DataTables>().ToValue(DataTables.instance);

            // Player profile, wallet, storage and rewards.
            binder.Bind<LevelUpSignal>().ToSingleton();
            binder.Bind<LevelLoaded>().ToSingleton();
            binder.Bind<FitPointsUpdated>().ToSingleton();
            binder.Bind<ExperienceChanged>().ToSingleton();
            binder.Bind<TransactionalSaveRequested>().ToSingleton();
            binder.Bind<InAppTransactionSuccessful>().ToSingleton();
            binder.Bind<AccountValueChanged>().ToSingleton();
            binder.Bind<StorageUpdatedSignal>().ToSingleton();
            binder.Bind<IAccountFactory>().To<StrangeAccountFactory>().ToSingleton();
            binder.Bind<IWallet>().To<Wallet>().ToSingleton();
            binder.Bind<IStorage>().To<Storage>().ToSingleton();
            binder.Bind<IPlayerProfileManager>().Bind<ILogicPlayerProfile>().ToValue(new LogicPlayerProfileGame());
            binder.Bind<IRewarder>().To<Rewarder>().ToSingleton();
            binder.Bind<IVisualRewarder>().ToValue(null);
            binder.Bind<ISkipStrategy>().To<DefaultSkipStrategy>().ToSingleton();
            binder.Bind<IResourcesProvider>().To<LocalResourcesProvider>().ToSingleton();
            binder.Bind<ISocialManager>().ToValue(null);
            binder.Bind<IServerApi>().ToValue(null);

            // Windows the daily tasks open as hints.
            binder.Bind<WindowRequestSignal>().ToSingleton();
            binder.Bind<WindowWithOptionsRequest>().ToSingleton();
            binder.Bind<WindowHideRequest>().ToSingleton();
            binder.Bind<EquipDecorBought>().ToSingleton();

            // The quests, as GameModeContext.BindQuests binds them.
            binder.Bind<RewardModifiersFactory<VisitorQuestLogic>>().ToValue(new RewardModifiersFactory<VisitorQuestLogic>());
            binder.Bind<RewardModifiersFactory<JuiceQuestLogic>>().ToValue(new RewardModifiersFactory<JuiceQuestLogic>());
            binder.Bind<RewardModifiersFactory<DailyQuest>>().ToValue(new RewardModifiersFactory<DailyQuest>());
            binder.Bind<LogicQuests>().ToSingleton();
            binder.Bind<QuestCompleted<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            binder.Bind<QuestCompleted<DailyQuest, DailyQuestData>>().ToSingleton();
            binder.Bind<QuestCompleted<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            binder.Bind<QuestClaimed<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            binder.Bind<QuestClaimed<DailyQuest, DailyQuestData>>().ToSingleton();
            binder.Bind<QuestClaimed<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            binder.Bind<QuestSeen<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            binder.Bind<QuestSeen<DailyQuest, DailyQuestData>>().ToSingleton();
            binder.Bind<QuestSeen<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            binder.Bind<QuestTimeRunOut<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            binder.Bind<QuestTimeRunOut<DailyQuest, DailyQuestData>>().ToSingleton();
            binder.Bind<QuestTimeRunOut<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            binder.Bind<DailyQuestReplaced>().ToSingleton();
            binder.Bind<DailyQuestsCountUpdated>().ToSingleton();
            binder.Bind<IDailyQuestGenerator>().To<DailyQuestGenerator>();
            binder.Bind<IDailyQuestsTimeOutProvider>().To<DailyQuestsTimeOutProvider>();

            // The wheel of fortune, as GameModeContext binds it.
            binder.Bind<IWheelItemsProvider>().To<WheelItemsProvider>().ToSingleton();
            binder.Bind<WheelItemsFactory>().ToSingleton();
            binder.Bind<LogicWheelOfFortune>().ToSingleton();
            binder.Bind<WheelOfFortuneSpinFinished>().ToSingleton();

            // Tutorials and cut scenes, as GameModeContext.BindScenarios binds them.
            binder.Bind<ITutorialsProvider>().Bind<ICutScenesProvider>().To<ResourcesScenarioProvider>().ToSingleton();
            binder.Bind<IScenarioRunner>().To<ScenarioRunner>().ToSingleton();
            binder.Bind<TutorialSharedState>().ToSingleton();
            binder.Bind<TutorialStateProvider>().ToSingleton();
            binder.Bind<ChangeSaveBehaviour>().ToSingleton();
            binder.Bind<ForceTutorialStart>().ToSingleton();
            binder.Bind<LogicTutorial>().ToSingleton();

            // Parts of the game these rules do not reach.
            binder.Bind<LogicTrainers>().ToValue(null);
            binder.Bind<LogicJuiceBar>().ToValue(null);
            binder.Bind<ShoppingProvider>().ToValue(null);
            binder.Bind<LogicAdvertisements>().ToValue(null);
            binder.Bind<IRoomManager>().ToValue(null);
            binder.Bind<IPersonManager>().ToValue(null);
            binder.Bind<IEquipmentManager>().ToValue(null);

            Wallet = (Wallet) binder.GetInstance<IWallet>();
            Wallet.Deserialize(new WalletSaveModel
            {
                Accounts = new List<AccountSaveModel> { new AccountSaveModel { Type = CurrencyType.Coins, Amount = coins } }
            });
            ((IPersistent) binder.GetInstance<IStorage>()).InitDefaultData();
            SetLevel(level);

            // Prepared the way its presenter prepares it in the scene; a rule of a single quest
            // runs without the quest managers listening (they would update their views).
            prepared = prepareQuests;
            if (prepared)
                Quests.Prepare();
        }

        private readonly bool prepared;

        /// <summary>
        /// Ends the game mode, so the quest parts let go of the game-wide events.
        /// </summary>
        public void Dispose()
        {
            if (prepared)
            {
                Binder.GetInstance<GameModeContextRemoved>().Dispatch();
                return;
            }

            Quests.visitorQuests.OnDestroy();
            Quests.juiceQuests.OnDestroy();
            Quests.DailyQuests.OnDestroy();
            Quests.DailyBonus.Destroy();
        }

        public InjectionBinder Binder { get; }

        public CoroutinerContextView Coroutiner { get; }

        /// <summary>
        /// Where the running tutorials and cut scenes are placed.
        /// </summary>
        public GameObject Scenarios { get; }

        public Wallet Wallet { get; }

        public IPlayerProfileManager Profile => Binder.GetInstance<IPlayerProfileManager>();

        public LogicQuests Quests => Binder.GetInstance<LogicQuests>();

        /// <summary>
        /// The profile as a save of that level loads it.
        /// </summary>
        public void SetLevel(int level)
        {
            ((IPersistent<ProfileSaveModel>) Profile).Deserialize(new ProfileSaveModel
            {
                data = new PlayerProfileData { level = level }
            });
        }

        private static void LoadShippedConfigs()
        {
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
            Storable.StorablesFactory = Storable.StorablesFactory ?? new StorablesFactory();
            filler.Fill(DataTables.instance);
        }
    }
}
