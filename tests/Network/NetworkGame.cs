using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GalraLio.MyGym;
using GalraLio.MyGym.Addons;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Entities;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI;
using GalraLio.Utils;
using Newtonsoft.Json;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.Network
{
    /// <summary>
    /// The game's statics (config tables, engine, contexts) are shared, so these tests run alone.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class NetworkGameCollection
    {
        public const string Name = "NetworkGame";
    }

    /// <summary>
    /// The City1 game mode context (as GameModeRoot builds it) under an app context with the
    /// app-wide bindings AppContext makes for the server, the store, the ads and the legal texts;
    /// the platform is AndroidPlatform, the tables are the shipped configs and no game server runs.
    /// </summary>
    internal sealed class NetworkGame : IDisposable
    {
        private readonly GameObject appObject;
        private readonly GameObject gameModeObject;
        private readonly string dataFolder;

        public NetworkGame()
        {
            Engine.Reset();
            dataFolder = Path.Combine(Path.GetTempPath(), "mygym-network-" + Guid.NewGuid().ToString("N"));
            Engine.SetDataFolders(Path.Combine(dataFolder, "persistent"), Path.Combine(dataFolder, "cache"));
            LoadTables();

            // The loader scene's overlay for modal dialogs.
            var overlay = new GameObject("OverlayUi").AddComponent<OverlayUi>();
            overlay.modalConfirmWindow = BuildModalConfirmWindow(overlay.transform);

            appObject = new GameObject("AppRoot");
            var appRoot = appObject.AddComponent<TestAppRoot>();
            appRoot.Build();
            AppBinder = appRoot.Binder;

            // Objects of the City1 scene the logic looks up.
            new GameObject("Active Scenarios");
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            gameModeObject = new GameObject("GameModeRoot");
            gameModeObject.AddComponent<GameModeRoot>();
            Binder = ((GameModeContext) gameModeObject.GetComponent<GameModeRoot>().context).Binder;
        }

        /// <summary>The game mode context's binder (it also sees the app-wide bindings).</summary>
        public IInjectionBinder Binder { get; }

        public IInjectionBinder AppBinder { get; }

        public T Get<T>()
        {
            return Binder.GetInstance<T>();
        }

        /// <summary>
        /// Puts a component on a new object of the loader scene, under the app root (as the
        /// loader scene's Strange views sit), and runs a frame so that its Start has run.
        /// </summary>
        public T AddToLoaderScene<T>() where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            gameObject.transform.SetParent(appObject.transform);
            var component = gameObject.AddComponent<T>();
            Engine.Frame(0.1f);
            return component;
        }

        /// <summary>
        /// The player's profile and wallet as a save with that level and money loads them.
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

        /// <summary>
        /// Starts a logic component the way its presenter's Prepare would, without a presenter.
        /// </summary>
        public T Prepared<T>() where T : LogicComponent
        {
            T component = Get<T>();
            component.Prepare();
            return component;
        }

        /// <summary>
        /// Runs frames (the game's awaits resume on them) until the task ends, for at most ten
        /// seconds of real time.
        /// </summary>
        public T Wait<T>(Task<T> task)
        {
            RunUntil(() => task.IsCompleted);
            Assert.True(task.IsCompleted, "The game's task did not finish.");
            return task.Result;
        }

        public void RunUntil(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(10))
            {
                Engine.Frame(0.1f);
                Thread.Sleep(2);
            }
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(gameModeObject);
            UnityEngine.Object.DestroyImmediate(appObject);
            Engine.Reset();
            try
            {
                Directory.Delete(dataFolder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The overlay's confirm dialog: its texts, buttons and icon are items of a generic view.
        /// </summary>
        private static ModalConfirmWindow BuildModalConfirmWindow(Transform parent)
        {
            var root = new GameObject("ModalConfirmWindow", typeof(RectTransform));
            root.transform.SetParent(parent, false);
            foreach (var alias in new[] { "header", "description", "btnConfirmText", "btnCancelText" })
            {
                Item(root, alias).AddComponent<UnityEngine.UI.Text>();
            }

            foreach (var alias in new[] { "btnConfirm", "btnCancel" })
            {
                Item(root, alias).AddComponent<UnityEngine.UI.Button>();
            }

            Item(root, "icon").AddComponent<UnityEngine.UI.Image>();
            root.AddComponent<GalraLio.MyGym.View.UI.Base.UIGenericView>();
            return root.AddComponent<ModalConfirmWindow>();
        }

        private static GameObject Item(GameObject parent, string alias)
        {
            var child = new GameObject(alias, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            child.AddComponent<GalraLio.MyGym.View.UI.Base.UIGenericViewItem>().alias = alias;
            return child;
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

        private sealed class TestAppRoot : CoroutinerContextView
        {
            public IInjectionBinder Binder { get; private set; }

            public void Build()
            {
                var appContext = new TestAppContext(this);
                context = appContext;
                appContext.Start();
                Binder = appContext.injectionBinder;
            }
        }

        /// <summary>
        /// The bindings of AppContext.mapBindings that the server, store, ads, legal and game mode
        /// code use, made the way AppContext makes them.
        /// </summary>
        private sealed class TestAppContext : MVCSContext
        {
            public TestAppContext(MonoBehaviour view) : base(view, ContextStartupFlags.MANUAL_MAPPING)
            {
            }

            protected override void mapBindings()
            {
                injectionBinder.Bind<IDateTime>().ToValue(new RealDateTime()).CrossContext();
                injectionBinder.Bind<ApplicationPausedSignal>().ToSingleton().CrossContext();
                injectionBinder.Bind<SocialNetworkStateChanged>().ToSingleton().CrossContext();
                injectionBinder.Bind<FollowerChanged>().ToSingleton().CrossContext();
                injectionBinder.Bind<FriendsExpired>().ToSingleton().CrossContext();
                injectionBinder.Bind<Constraints>().ToSingleton().CrossContext();
                injectionBinder.Bind<SaveLoaded>().ToSingleton().CrossContext();
                injectionBinder.Bind<GameSceneLoaded>().ToSingleton().CrossContext();
                injectionBinder.Bind<SwitchGameState>().ToSingleton().CrossContext();
                injectionBinder.Bind<LocallySavedData>().ToSingleton().CrossContext();
                injectionBinder.Bind<CancelButtonPressed>().ToSingleton().CrossContext();
                injectionBinder.Bind<SwitchGlobalViewSignal>().ToSingleton().CrossContext();
                injectionBinder.Bind<PerformingLoadingStep>().ToSingleton().CrossContext();
                injectionBinder.Bind<TimerElapsed>().ToSingleton().CrossContext();
                injectionBinder.Bind<NetworkSettings>().ToSingleton().CrossContext();
                injectionBinder.Bind<DebugSettings>().ToSingleton().CrossContext();
                injectionBinder.Bind<LegalDataProvider>().ToSingleton().CrossContext();
                injectionBinder.Bind<AppSettings>().ToSingleton().CrossContext();
                injectionBinder.Bind<SocialFriendsUpdated>().ToSingleton().CrossContext();
                injectionBinder.Bind<ChangeSaveBehaviour>().ToSingleton().CrossContext();
                injectionBinder.Bind<NetworkStatusChanged>().ToSingleton().CrossContext();
                injectionBinder.Bind<JsonSerializerSettings>().ToValue(new JsonSerializerSettings()).CrossContext();
                injectionBinder.Bind<Session>().ToSingleton().CrossContext();
                injectionBinder.Bind<AvatarLoader>().ToSingleton().CrossContext();
                injectionBinder.Bind<Game>().ToSingleton().CrossContext();
                injectionBinder.Bind<ISocialManager>().To<SocialManager>().ToSingleton().CrossContext();
                injectionBinder.Bind<ICoroutineProvider>().ToValue(contextView).ToName("Global").CrossContext();
                injectionBinder.Bind<SignalScheduler>().ToSingleton().ToName("Global");
                injectionBinder.Bind<IFriendsManager>().To<NetworkFriendsManager>().ToSingleton().CrossContext();
                injectionBinder.Bind<IAnalytics>().To<AnalyticsManager>().ToSingleton().CrossContext();
                injectionBinder.Bind<TutorialSharedState>().ToSingleton().CrossContext();
                injectionBinder.Bind<ITutorialStateProvider>().Bind<TutorialStateProvider>().To<TutorialStateProvider>().ToSingleton().CrossContext();
                injectionBinder.Bind<RestoreMyGym>().ToSingleton().CrossContext();
                injectionBinder.Bind<QuitFromApp>().ToSingleton().CrossContext();
                injectionBinder.Bind<SwitchToAnotherGym>().ToSingleton().CrossContext();

                Platform platform = new AndroidPlatform();
                injectionBinder.Bind<IGameAnalyticsKeysProvider>().Bind<IUnityAdsIdProvider>().Bind<IAppodealKeyProvider>().Bind<IStoreOpener>().Bind<ISocialNetworksProvider>().Bind<Platform>().ToValue(platform)
                    .CrossContext();
                IAPManager inAppStore = platform.CreateInAppManager();
                injectionBinder.Bind<IIapStore>().ToValue(inAppStore).CrossContext();

                injectionBinder.Bind<CurrencyFactory>().ToValue(CurrencyExt.CurrencyFactory).CrossContext();
                injectionBinder.Bind<StorablesFactory>().ToValue(Storable.StorablesFactory).CrossContext();
                injectionBinder.Bind<DataTables>().ToValue(DataTables.instance).CrossContext();
                injectionBinder.Bind<IResourcesProvider>().To<LocalResourcesProvider>().ToSingleton().CrossContext();
                injectionBinder.Bind<GameContextInstallersHolder>()
                    .ToValue(new GameContextInstallersHolder(new List<IContextInstaller>(), new List<LogicComponent>()))
                    .CrossContext();

                injectionBinder.Bind<IServerApi>().To<ServerApi>().ToSingleton().CrossContext();
                injectionBinder.Bind<XNetworkCore>().Bind<INetworkStatusChecker>().To<XNetworkCore>().ToValue(new XNetworkCore()).ToSingleton().CrossContext();
                injectionBinder.Bind<ILocalDataSaver>().To<PersistentLocalDataSaver>().ToSingleton().CrossContext();
                injectionBinder.Bind<IModalConfirmWindow>().To<OverlayConfirmWindow>().ToSingleton().CrossContext();

                injectionBinder.Bind<ReloadGameCompletely>().CrossContext().ToSingleton();
                injectionBinder.Bind<ContactSupportRequest>().ToSingleton().CrossContext();
                injectionBinder.Bind<PurchaseFailed>().ToSingleton().CrossContext();
                injectionBinder.Bind<IapStoreInitComplete>().ToSingleton().CrossContext();
                injectionBinder.Bind<InAppTransactionFailed>().ToSingleton().CrossContext();
                injectionBinder.Bind<InAppTransactionSuccessful>().ToSingleton().CrossContext();

                // As AppContext does, the factories the statics hold are the context's, injected.
                injectionBinder.GetInstance<CurrencyFactory>();
                injectionBinder.GetInstance<StorablesFactory>();
            }
        }
    }
}
