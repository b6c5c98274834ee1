using System;
using System.Collections.Generic;
using System.Reflection;
using GalraLio.MyGym.Addons;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.Rewards;
using GalraLio.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;

namespace MyGym.Tests.Persons
{
    /// <summary>
    /// The game mode context of the City1 scene, as GameModeRoot builds it, under an app context
    /// holding the app-wide bindings the game mode needs; the config tables are the shipped ones.
    /// </summary>
    internal sealed class GameWorld : IDisposable
    {
        private readonly GameObject appObject;
        private readonly GameObject gameModeObject;

        /// <summary>
        /// The game's clock (the scene's DateTimeProvider), which a test may set ahead.
        /// </summary>
        public static readonly TestClock Clock = new TestClock();

        public GameWorld()
        {
            Clock.Offset = TimeSpan.Zero;
            Engine.Reset();
            LoadTables();

            appObject = new GameObject("AppRoot");
            var appRoot = appObject.AddComponent<TestAppRoot>();
            appRoot.Build();

            // Objects of the City1 scene the logic looks up.
            new GameObject("Active Scenarios");
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            AddVisualRewarder();

            gameModeObject = new GameObject("GameModeRoot");
            gameModeObject.AddComponent<GameModeRoot>();
            Binder = ((GameModeContext) gameModeObject.GetComponent<GameModeRoot>().context).Binder;
        }

        public IInjectionBinder Binder { get; }

        /// <summary>
        /// The player's profile, wallet and storage as a save with that level and money loads them.
        /// </summary>
        public void LoadPlayer(int level, int coins = 0, int fitBucks = 0)
        {
            ((IPersistent<ProfileSaveModel>) Get<IPlayerProfileManager>()).Deserialize(new ProfileSaveModel
            {
                data = new PlayerProfileData { level = level }
            });
            ((Wallet) Get<IWallet>()).Deserialize(new WalletSaveModel
            {
                Accounts = new List<AccountSaveModel>
                {
                    new AccountSaveModel { Type = CurrencyType.Coins, Amount = coins },
                    new AccountSaveModel { Type = CurrencyType.FitBucks, Amount = fitBucks }
                }
            });
            ((IPersistent) Get<IStorage>()).InitDefaultData();
        }

        public T Get<T>()
        {
            return Binder.GetInstance<T>();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(gameModeObject);
            UnityEngine.Object.DestroyImmediate(appObject);
            Engine.Reset();
        }

        /// <summary>
        /// The scene's reward view with its popup prefab (a blank element: an image and a text) and
        /// explosion.
        /// </summary>
        private static void AddVisualRewarder()
        {
            RewardsPopUp popUp = null;
            Engine.CreatePrefab("RewardsPopUp", root =>
            {
                popUp = root.AddComponent<RewardsPopUp>();
                var element = new GameObject("Element");
                element.transform.SetParent(root.transform, false);
                element.AddComponent<Image>();
                element.AddComponent<Text>();
                SetEditorField(popUp, "element", element);
            });
            GameObject explosion = Engine.CreatePrefab("RewardExplosion", null);

            var rewarderView = new GameObject("VisualRewarder").AddComponent<VisualRewarderView>();
            SetEditorField(rewarderView, "popUpPrefab", popUp);
            SetEditorField(rewarderView, "explosionPrefab", explosion);
        }

        private static void SetEditorField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        private static void LoadTables()
        {
            Storable.StorablesFactory = new StorablesFactory();
            var currencies = new CurrencyFactory();
            CurrencyExt.CurrencyFactory = currencies;
            DataTables.instance.CurrencyFactory = currencies;

            var local = new ConfigFetcher { ServiceWrapper = new ResourcesConfigWrapper() };
            local.Fetch().Wait();
            local.Activate();
            var filler = new ConfigTypeFiller
            {
                FillerFactory = new ConfigPropertyFillerFactory
                {
                    ConfigApplier = new BackedUpConfigApplier { Primary = local, Secondary = local },
                    Parser = new Parser()
                },
                PostProcessorsFactory = new PostProcessorsFactory()
            };
            filler.Fill(DataTables.instance);
        }

        /// <summary>
        /// The real time, plus an offset a test sets to let time pass.
        /// </summary>
        internal sealed class TestClock : IDateTime
        {
            public TimeSpan Offset { get; set; }

            public DateTime UtcNow => DateTime.UtcNow + Offset;

            public DateTime Now => DateTime.Now + Offset;

            public DateTime MinValue => DateTime.MinValue;

            public DateTime MaxValue => DateTime.MaxValue;
        }

        private sealed class TestAppRoot : CoroutinerContextView
        {
            public void Build()
            {
                var appContext = new TestAppContext(this);
                context = appContext;
                appContext.Start();
                appContext.injectionBinder.injector.Inject(Storable.StorablesFactory);
            }
        }

        /// <summary>
        /// The app-wide (cross-context) bindings of AppContext that the game mode context uses.
        /// </summary>
        private sealed class TestAppContext : MVCSContext
        {
            public TestAppContext(MonoBehaviour view) : base(view, ContextStartupFlags.MANUAL_MAPPING)
            {
            }

            protected override void mapBindings()
            {
                injectionBinder.Bind<DataTables>().ToValue(DataTables.instance).CrossContext();
                injectionBinder.Bind<GameContextInstallersHolder>()
                    .ToValue(new GameContextInstallersHolder(new List<IContextInstaller>(), new List<LogicComponent>()))
                    .CrossContext();
                injectionBinder.Bind<JsonSerializerSettings>().ToValue(new JsonSerializerSettings()).CrossContext();
                injectionBinder.Bind<IDateTime>().ToValue(Clock).CrossContext();
                injectionBinder.Bind<ICoroutineProvider>().ToValue(contextView).ToName("Global").CrossContext();
                injectionBinder.Bind<IResourcesProvider>().To<LocalResourcesProvider>().ToSingleton().CrossContext();
                injectionBinder.Bind<IAnalytics>().To<AnalyticsManager>().ToSingleton().CrossContext();
                // Offline: no session with the game's server.
                injectionBinder.Bind<Session>().ToValue(null).CrossContext();
                injectionBinder.Bind<IServerApi>().ToValue(null).CrossContext();
                injectionBinder.Bind<ISocialManager>().ToValue(null).CrossContext();
                injectionBinder.Bind<TutorialSharedState>().ToSingleton().CrossContext();
                injectionBinder.Bind<ITutorialStateProvider>().Bind<TutorialStateProvider>().To<TutorialStateProvider>().ToSingleton().CrossContext();
                injectionBinder.Bind<SaveLoaded>().ToSingleton().CrossContext();
                injectionBinder.Bind<GameSceneLoaded>().ToSingleton().CrossContext();
                injectionBinder.Bind<SwitchGameState>().ToSingleton().CrossContext();
                injectionBinder.Bind<CancelButtonPressed>().ToSingleton().CrossContext();
                injectionBinder.Bind<SwitchGlobalViewSignal>().ToSingleton().CrossContext();
                injectionBinder.Bind<PerformingLoadingStep>().ToSingleton().CrossContext();
                injectionBinder.Bind<TimerElapsed>().ToSingleton().CrossContext();
                injectionBinder.Bind<ChangeSaveBehaviour>().ToSingleton().CrossContext();
                injectionBinder.Bind<NetworkStatusChanged>().ToSingleton().CrossContext();
                injectionBinder.Bind<SocialFriendsUpdated>().ToSingleton().CrossContext();
                injectionBinder.Bind<RestoreMyGym>().ToSingleton().CrossContext();
                injectionBinder.Bind<QuitFromApp>().ToSingleton().CrossContext();
                injectionBinder.Bind<SwitchToAnotherGym>().ToSingleton().CrossContext();
                injectionBinder.Bind<ReloadGameCompletely>().ToSingleton().CrossContext();
                injectionBinder.Bind<ContactSupportRequest>().ToSingleton().CrossContext();
                injectionBinder.Bind<PurchaseFailed>().ToSingleton().CrossContext();
                injectionBinder.Bind<IapStoreInitComplete>().ToSingleton().CrossContext();
                injectionBinder.Bind<InAppTransactionFailed>().ToSingleton().CrossContext();
                injectionBinder.Bind<InAppTransactionSuccessful>().ToSingleton().CrossContext();
                injectionBinder.Bind<ApplicationPausedSignal>().ToSingleton().CrossContext();
                injectionBinder.Bind<GalraLio.MyGym.Logic.Core.Game>().ToSingleton().CrossContext();
            }
        }
    }
}
