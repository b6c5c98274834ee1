using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using GalraLio.MyGym.Addons;
using GalraLio.MyGym.Core.Analytics.EventRouters;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Commands;
using GalraLio.MyGym.Core.Strange.Commands.Dbg;
using GalraLio.MyGym.Core.Strange.Commands.Game;
using GalraLio.MyGym.Core.Strange.Commands.Game.Person;
using GalraLio.MyGym.Core.Strange.Commands.Shop;
using GalraLio.MyGym.Core.Strange.Commands.Startup;
using GalraLio.MyGym.Core.Strange.Commands.Technical;
using GalraLio.MyGym.Core.Strange.Entities;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Strange.Signals.Tutorial;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Strange.Commands.Technical;
using GalraLio.MyGym.Strange.Commands.Technical.Reloading;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Achievements.Facade;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Strategies;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Estate.Facade;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Notifications.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Facade;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Scenarios;
using GalraLio.MyGym.Logic.Scenarios.CutScenes;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logics;
using GalraLio.MyGym.Logic.Shop;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.Logic.SportAgency;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.Logic.WheelOfFortune;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rewards;
using GalraLio.MyGym.View.Rooms;
using GalraLio.Shared.Strange;
using GalraLio.MyGym.View.UI.GlobalView;
using GalraLio.MyGym.View.UI.GlobalView.Zones;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange
{    
    public class GameModeContext : MVCSContext
    {
        /// <summary>
        /// Scene root view kept from the constructor so mapBindings can bind this same instance as
        /// the coroutine provider.
        /// </summary>
        private readonly GameModeRoot root;

        /// <summary>
        /// MANUAL_MAPPING means the context does not map bindings during construction; mapBindings
        /// runs only when the context is started explicitly.
        /// </summary>
        public GameModeContext(GameModeRoot view)
            : base(view, ContextStartupFlags.MANUAL_MAPPING)
        {
            root = view;
        }

        /// <summary>
        /// Exposes the injection binder to outside code once mapBindings has run; it stays null
        /// before that.
        /// </summary>
        public IInjectionBinder Binder { get; private set; }
      
        protected override void mapBindings()
        {
            // Namespaces whose annotated classes the implicit binder scans and binds automatically
            // before the explicit bindings below.
            var packs = new[] {
                "GalraLio.MyGym.Core.Strange",
                "GalraLio.MyGym.Data.Leaderboards",
                "GalraLio.MyGym.View.UI.GlobalView.Zones",
                "GalraLio.MyGym.Core.Strange.Signals.Tutorial"                    
            };

            // The scan looks only in the assembly containing this class, so annotated types in
            // other assemblies are not picked up.
            implicitBinder.Assembly = Assembly.GetExecutingAssembly();
            implicitBinder.ScanForAnnotatedClasses(packs);  
            Binder = injectionBinder;
            // Reward modifier factories are bound first, before any explicit logic singleton that
            // might need them, and as ready-made instances.
            BindQuests(injectionBinder);
            
            commandBinder.Bind<GameModeContextRemoved>();
            injectionBinder.Bind<LogicTutorial>().ToSingleton();
            injectionBinder.Bind<LogicAdvertisements>().ToSingleton();
            injectionBinder.Bind<INewsProvider>().To<NewsProvider>().ToSingleton();
            injectionBinder.Bind<ShoppingProvider>().ToSingleton();
            injectionBinder.Bind<LogicQuests >().ToSingleton();
            injectionBinder.Bind<LogicSportAgency>().ToSingleton();
            injectionBinder.Bind<LogicSportsmen>().ToSingleton();
            injectionBinder.Bind<FacebookBonusListener>().ToSingleton();
            // Chaining Bind makes both the protocol interface and the concrete processor resolve
            // to the single instance created here at mapping time.
            injectionBinder.Bind<IShopPurchaseProtocol<InAppItem>>().Bind<InAppPurchasesProcessor>().ToValue(new InAppPurchasesProcessor());
            injectionBinder.Bind<LogicRankAchievements>().ToSingleton();
            injectionBinder.Bind<LogicTrainers>().ToSingleton();
            injectionBinder.Bind<Messaging>().ToSingleton();

            // ToSingleton hands every injection point the same lazily created instance; ToValue
            // bindings elsewhere are instead created immediately during mapping.
            injectionBinder.Bind<ISaver>().To<Saver>().ToSingleton();
            injectionBinder.Bind<IWallet>().To<Wallet>().ToSingleton();
            
            injectionBinder.Bind<IAccountFactory>().To<StrangeAccountFactory>().ToSingleton();
            injectionBinder.Bind<IVisualRewarder>().To<VisualRewarder>().ToSingleton();
            injectionBinder.Bind<IRewarder>().To<Rewarder >().ToSingleton();
            injectionBinder.Bind<IWindowPrefabProvider>().To<WindowPrefabProvider >().ToSingleton();
            injectionBinder.Bind<ISkipStrategy>().To<DefaultSkipStrategy>().ToSingleton();
            // This scheduler is registered under the name "Game", so injection points must ask for
            // that name to receive it.
            injectionBinder.Bind<SignalScheduler>().To<GameSignalsScheduler>().ToSingleton()
                           .ToName("Game");
            // Signals bound as singletons give dispatchers and listeners the same instance;
            // without that, a listener would attach to a different object than the one dispatched.
            injectionBinder.Bind<RefreshMessages>().ToSingleton();
            injectionBinder.Bind<NetworkSessionStarted>().ToSingleton();
            injectionBinder.Bind<SaveRequested>().ToSingleton();
            injectionBinder.Bind<GameStarted>().ToSingleton();
            injectionBinder.Bind<TransactionalSaveRequested>().ToSingleton();
            injectionBinder.Bind<SwitchGlobalViewSignal>().ToSingleton();
            injectionBinder.Bind<IWheelItemsProvider>().To<WheelItemsProvider>().ToSingleton();
            injectionBinder.Bind<WheelItemsFactory>().ToSingleton();
            injectionBinder.Bind<LogicWheelOfFortune>().ToSingleton();
            injectionBinder.Bind<IModalDialog>().To<ModalDialog>().ToSingleton();

            BindAnalytics();
            BindScenarios();
            BindGameZones();
            BindQuests();

            injectionBinder.Bind<NewDayStarted>().ToSingleton();
            injectionBinder.Bind<NextDayDetector>().ToSingleton();

            injectionBinder.Bind<GlobalViewData>().To<GlobalViewData>().ToSingleton();
            // Neither activator binding is a singleton, so each injection gets a new
            // RoomActivator, and the interface and concrete keys do not share an instance.
            injectionBinder.Bind<IRoomActivator>().To<RoomActivator>();
            injectionBinder.Bind<RoomActivator>().To<RoomActivator>();
            // Binds the existing root view instance, so coroutine users run on that scene object
            // rather than on a new GameModeRoot.
            injectionBinder.Bind<ICoroutineProvider>().To<GameModeRoot>().ToValue(root);
           
            // One LogicGuard singleton answers both the persistents-provider interface and its own
            // type.
            injectionBinder.Bind<IPersistentsProvider>().Bind<LogicGuard>().To<LogicGuard>().ToSingleton();


            injectionBinder.Bind<LogicJuiceBar>().ToSingleton();
            injectionBinder.Bind<RepairStepSignal>().ToSingleton();

            injectionBinder.Bind<InitialTutorialsFinished>().ToSingleton();

            // Startup chain run in order once the game scene is loaded; InSequence makes each
            // command wait for the previous one. Logic components are set up before presenters,
            // and both before LaunchGameCommand. The splash is removed only after scene build
            // completion, and offers, tutorials and news come after that. WaitFrameCommand steps
            // spread the early initialisation over separate frames.
            commandBinder.Bind<GameSceneLoaded>()
                        .To<WaitFrameCommand>()
                        .To<InitStandaloneLogicComponentsCommand>()
                        .To<WaitFrameCommand>()
                        .To<InitPresentersCommand>()
                        .To<WaitFrameCommand>()
                        .To<LaunchGameCommand>()
                        .To<CheckLegalIssuesCommand>()
                        .To<InitAdvertisementsCommand>()
                        .To<StartNetworkSessionCommand>()
                        .To<TryUnblockSavesCommand>()
                        .To<WaitForSceneBuildCompletionCommand>()
                        .To<RemoveSplashAsyncCommand>()
                        .To<ShowSpecialOffersCommand>()
                        .To<StartNeededTutorialsCommand>()
                        .To<ShowNewsCommand>()
                        .InSequence();
            // Special offers can also appear when the initial tutorials end, not just at startup.
            commandBinder.Bind<InitialTutorialsFinished>()
                .To<ShowSpecialOffersCommand>()
                .InSequence();
           
            // Switching gyms closes windows and waits two frames before showing the splash. It
            // then loads and checks the other gym, unloads the main scene, switches to demo mode
            // and starts loading the main scene again. Scene unloading comes after the
            // load-and-check step.
            commandBinder.Bind<SwitchToAnotherGym>()
                         .To<CloseWindowsCommand>()
                         .To<WaitFrameCommand>()
                         .To<WaitFrameCommand>()
                         .To<ShowSplashCommand>()
                         .To<LoadAndCheckAnotherGymCommand>()
                         .To<UnloadMainSceneCommand>()
                         .To<SwitchToDemoModeCommand>()
                         .To<StartMainSceneLoading>()
                         .InSequence();

            // Returns to the player's own gym on the same splash, unload, mode switch and reload
            // path, restoring the save in place of loading another gym.
            commandBinder.Bind<RestoreMyGym>()
                         .To<ShowSplashCommand>()
                         .To<RestoreSaveCommand>()
                         .To<UnloadMainSceneCommand>()
                         .To<SwitchToMainModeCommand>()
                         .To<StartMainSceneLoading>()
                         .InSequence();

            commandBinder.Bind<SaveReady>().To<WriteSaveCommand>();
            
         
            commandBinder.Bind<RemoveSplash>().To<RemoveSplashCommand>();
            commandBinder.Bind<InAppTransactionSuccessful>().To<OpenIapSuccessfullWindowIfItDoesntExist>();
            // ReloadMyGymCommand runs first, then a step typed on RestoreMyGym, in sequence.
            commandBinder.Bind<ReloadGym>().To<ReloadMyGymCommand>().To<SignalWrapper<RestoreMyGym>>().InSequence();


            commandBinder.Bind<ResetAccount>().To<ResetAccountCommand>();

            BindShopping();
            injectionBinder.Bind<IUnlockImageProvider>().To<UnlockImageProvider>().ToSingleton();


            // Game is resolved while mapping is still in progress, so its binding must already be
            // available here. The flag chooses between the main-mode set of real implementations
            // below and the demo set in the else branch.
            if (injectionBinder.GetInstance<Game>().IsInMainMode)
            {
                injectionBinder.Bind<SaveScheduler>().ToSingleton();

                injectionBinder.Bind<SportLaneQuestLogic>().ToSingleton();
                injectionBinder.Bind<SportsmanTrainingLogic>().ToSingleton();

                injectionBinder.Bind<LogicNotifications>().ToSingleton();

                // Several main-mode managers are created here as instances and bound under both
                // their public and logic interfaces, so both names reach the same object.
                injectionBinder.Bind<SpecialOffersProvider>().Bind<IOffersProvider>().ToValue(new SpecialOffersProvider());
                injectionBinder.Bind<IPersonManager>().Bind<ILogicPersonManager>().ToValue(new LogicPersonManagerGame());
                injectionBinder.Bind<IPlayerProfileManager>().Bind<ILogicPlayerProfile>().ToValue(new LogicPlayerProfileGame());

                // In main mode the equipment manager also serves as the purchase protocol for
                // estate shop items; the demo branch binds no handler for that key.
                injectionBinder.Bind<IEquipmentManager>().Bind<ILogicEquipmentManager>().Bind<IShopPurchaseProtocol<EstateShopItem>>()
                    .ToValue(new LogicEquipmentManagerGame());

                injectionBinder.Bind<IRoomManager>().ToValue(new LogicRoomManagerGame());
                injectionBinder.Bind<IUserLegal>().To<UserLegal>().ToSingleton();

                injectionBinder.Bind<IStorage>().To<Storage>().ToSingleton();
                
                // On level-up, the level-up window is shown, then a possible rate-us prompt, then
                // an offer check, then tutorials, one frame apart. This command chain is bound
                // only in main mode, while the signal itself is bound as a singleton in
                // BindAnalytics.
                commandBinder.Bind<LevelUpSignal>()
                    .To<ShowLevelUpWindowComand>()
                    .To<WaitFrameCommand>()
                    .To<TryShowRateUsWindowCommand>()
                    .To<WaitFrameCommand>()
                    .To<CheckForAvailableOffersCommand>()
                    .To<StartNeededTutorialsCommand>()
                    .InSequence();

                // Exercise skipping is wired to a command only in main mode.
                commandBinder.Bind<ExerciseSkipRequested>().To<SkipExerciseCommand>();
            }
            else
            {
                // Demo mode binds the same interfaces to demo or stub types, so consumers inject
                // the same keys in either mode.
                injectionBinder.Bind<IOffersProvider>().To<SpecialOffersStub>().ToSingleton();
                injectionBinder.Bind<IPersonManager>().Bind<ILogicPersonManager>().ToValue(new LogicPersonManagerDemo());
                injectionBinder.Bind<IPlayerProfileManager>().Bind<ILogicPlayerProfile>().ToValue(new LogicPlayerProfileDemo());
                injectionBinder.Bind<IEquipmentManager>().Bind<ILogicEquipmentManager>().ToValue(new LogicEquipmentManagerDemo());
                injectionBinder.Bind<IRoomManager>().ToValue(new LogicRoomManagerDemo());
                injectionBinder.Bind<IUserLegal>().To<UserLegalStub>().ToSingleton();
                injectionBinder.Bind<IStorage>().To<StorageStub>().ToSingleton();
            }

            // Runs last so addon installers are applied after every binding in this method,
            // including the mode-specific ones.
            InstallAddons();
        }

        /// <summary>
        /// Binds the cashier and purchase signals, and routes each buy request signal to its
        /// commands.
        /// </summary>
        private void BindShopping()
        {
            injectionBinder.Bind<ICashier>().To<Cashier>().ToSingleton();
            injectionBinder.Bind<ItemBought >().ToSingleton();

            // Decor and equipment purchases first transfer to the club and then attempt the
            // purchase; sport equipment purchases centre the camera on the equipment before
            // attempting the purchase.
            commandBinder.Bind<TryToBuyDecorOrEquipSignal>()
                .To<TransferToClubCommand>()
                .To<TryToBuyItemCommand>()
                .InSequence();
            commandBinder.Bind<TryToBuySportEquipSignal>()
                .To<CenterCameraOnSportEquip>()
                .To<TryToBuyItemCommand>()
                .InSequence();
            commandBinder.Bind<TryToBuySportResourceSignal>().To<TryToBuySportResourceCommand>();
            commandBinder.Bind<TryToSkipSportResourceSignal>().To<TryToSkipSportResourceCommand>();
            commandBinder.Bind<TryToBuyInAppItem>().To<TryToBuyInAppItemCommand>();
            commandBinder.Bind<SwitchGlobalViewSignal>().To<SetHudGlobalViewModeCommand>();
            commandBinder.Bind<PurchaseFailed>().To<PurchaseFailedCommand>();
            
           
        }

        /// <summary>
        /// Registers one ZoneInfoProvider implementation per GameZone value as a named singleton. A
        /// consumer gets a zone's provider by injecting ZoneInfoProvider with that GameZone as the
        /// name. Adding a zone means adding a named binding here.
        /// </summary>
        private void BindGameZones ()
        {
            injectionBinder.Bind< ZoneInfoProvider >().To< JuiceBarZoneInfoProvider >().ToName(GameZone.JuiceBar ).ToSingleton();
            injectionBinder.Bind< ZoneInfoProvider >().To<        GymZoneInfoProvider >().ToName(GameZone.Gym       ).ToSingleton();
            injectionBinder.Bind< ZoneInfoProvider >().To<  SportAgencyZoneInfoProvider >().ToName(GameZone.SportAgency).ToSingleton();
            injectionBinder.Bind< ZoneInfoProvider >().To< SportClubZoneInfoProvider >().ToName(GameZone.ProSportClub).ToSingleton();
            injectionBinder.Bind< ZoneInfoProvider >().To<    StorageZoneInfoProvider >().ToName(GameZone.Storage     ).ToSingleton();
            injectionBinder.Bind< ZoneInfoProvider >().To<         HqZoneInfoProvider >().ToName(GameZone.Hq          ).ToSingleton();
        }


        #region QUESTS


        /// <summary>
        /// Binds completed, claimed, seen and time-run-out signals for each of the four quest logic
        /// and data pairs. Each closed generic type is a distinct key, so every quest kind has its
        /// own singleton signal for each event. The daily quest generator and timeout provider are
        /// not singletons, so each injection gets a new one.
        /// </summary>
        private void BindQuests()
        {
            injectionBinder.Bind<QuestCompleted<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestCompleted<DailyQuest, DailyQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestCompleted<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestCompleted<SingleSportLaneQuest, SportLaneQuestData>>().ToSingleton();

            injectionBinder.Bind<QuestClaimed<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestClaimed<DailyQuest, DailyQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestClaimed<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestClaimed<SingleSportLaneQuest, SportLaneQuestData>>().ToSingleton();

            injectionBinder.Bind<QuestSeen<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestSeen<DailyQuest, DailyQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestSeen<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestSeen<SingleSportLaneQuest, SportLaneQuestData>>().ToSingleton();

            injectionBinder.Bind<QuestTimeRunOut<VisitorQuestLogic, VisitorQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestTimeRunOut<DailyQuest, DailyQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestTimeRunOut<JuiceQuestLogic, JuiceQuestData>>().ToSingleton();
            injectionBinder.Bind<QuestTimeRunOut<SingleSportLaneQuest, SportLaneQuestData>>().ToSingleton();

            injectionBinder.Bind<DailyQuestReplaced>().ToSingleton();
            injectionBinder.Bind<IDailyQuestGenerator>().To<DailyQuestGenerator>();
            injectionBinder.Bind<IDailyQuestsTimeOutProvider>().To<DailyQuestsTimeOutProvider>();
        }

        /// <summary>
        /// Creates reward modifier factories for visitor, juice and daily quests as instances at
        /// mapping time; the sport lane quest type gets none here.
        /// </summary>
        private void BindQuests(IInjectionBinder binder)
        {
            binder.Bind<RewardModifiersFactory<VisitorQuestLogic>>()
                .ToValue(new RewardModifiersFactory<VisitorQuestLogic>());
            binder.Bind<RewardModifiersFactory<JuiceQuestLogic>>().ToValue(new RewardModifiersFactory<JuiceQuestLogic>());
            binder.Bind<RewardModifiersFactory<DailyQuest>>().ToValue(new RewardModifiersFactory<DailyQuest>());
        }

        #endregion

        /// <summary>
        /// One ResourcesScenarioProvider singleton serves both tutorial and cut-scene lookups, with
        /// a shared scenario runner and cut-scene director.
        /// </summary>
        private void BindScenarios()
        {
            injectionBinder.Bind<ITutorialsProvider>().Bind<ICutScenesProvider>().To<ResourcesScenarioProvider>().ToSingleton();
            injectionBinder.Bind<IScenarioRunner>().To<ScenarioRunner>().ToSingleton();
            injectionBinder.Bind<CutScenesDirector>().ToSingleton();
        }

        /// <summary>
        /// Shared singleton signals used by social and analytics routing, so every dispatcher and
        /// listener uses the same instance.
        /// </summary>
        private void BindAnalytics()
        {
            injectionBinder.Bind<SocialEventsRouter>().ToSingleton();
            injectionBinder.Bind<FixHelpRequested>().ToSingleton();
            injectionBinder.Bind<FixHelpProvided>().ToSingleton();
            injectionBinder.Bind<FixHelpRequestShared>().ToSingleton();
            injectionBinder.Bind<LevelUpSignal>().ToSingleton();
            injectionBinder.Bind<SpecialOfferStateChanged>().ToSingleton();
        }

        /// <summary>
        /// Gets the installer holder from the container and applies each installer in turn. Each
        /// installer receives its own injections before ExecuteAfterBind is given the binder.
        /// </summary>
        void InstallAddons()
        {
            var gameContextInstallersHolder = injectionBinder.GetInstance<GameContextInstallersHolder>();

            foreach (var installer in gameContextInstallersHolder.Installers)
            {
                // An exception from one installer is logged with its details and the loop moves on
                // to the next installer. Mapping carries on without that installer's bindings
                // rather than aborting.
                try
                {
                    injectionBinder.injector.Inject(installer);
                    installer.ExecuteAfterBind(injectionBinder);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Error installing {installer} addon. Exception details:\r\n{e}");
                }
            }
        }
    }
}
