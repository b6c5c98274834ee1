/*
 * Builds the application-wide StrangeIoC container. mapBindings registers signals, services, save
 * workers, configuration and platform objects, most of them cross-context so that other contexts
 * can resolve the same bindings. It then maps signals to startup and reload command chains. Launch
 * runs after mapping and dispatches AppStarted to start the chain. Order inside mapBindings
 * matters: time is bound first, the two factories are resolved on the spot and stored in static
 * fields, and add-on installers run last so they see everything already bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using GalraLio.MyGym.Addons;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.MyGym.Core.PlatformSpecific;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Commands.Startup;
using GalraLio.MyGym.Core.Strange.Commands.Technical;
using GalraLio.MyGym.Core.Strange.Entities;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Localization;
using GalraLio.MyGym.Data.News;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Configs;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Conflicts;
using GalraLio.MyGym.Logic.Core.Saves.Converters;
using GalraLio.MyGym.Logic.Core.Saves.Packers;
using GalraLio.MyGym.Logic.Core.Saves.Parsers;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.Strange.Commands.Technical;
using GalraLio.MyGym.Strange.Commands.Technical.Reloading;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.Inputs;
using GalraLio.MyGym.View.UI;
using GalraLio.Utils;
using UnityEngine;
using UnityWeld.Binding;
using Object = UnityEngine.Object;


namespace GalraLio.MyGym.Core.Strange
{
	public class AppContext : MVCSContext
	{
		/// <summary>
		/// The AppRoot passed to the base context. It is also bound as the "Global"
		/// ICoroutineProvider, so injected coroutine consumers run on this object.
		/// </summary>
		private readonly AppRoot root;
		/// <summary>
		/// Filled by ShouldInstall during mapBindings and read by InstallAddons. Installers whose
		/// app-context install throws are removed from this list.
		/// </summary>
		private readonly List<IAddonInstaller> addonInstallers = new List<IAddonInstaller>();


		/// <summary>
		/// With MANUAL_MAPPING the base constructor does not map bindings by itself, so this
		/// constructor only stores the view and the owner must start the context explicitly.
		/// </summary>
		public AppContext(AppRoot view) : base(view, ContextStartupFlags.MANUAL_MAPPING)
		{
			root = view;
		}

		private void ShouldInstall(IAddonInstaller installer)
		{
			addonInstallers.Add(installer);
		}

		/// <summary>
		/// base.Launch runs first so the context is fully launched before startup begins.
		/// Dispatching AppStarted then triggers the command sequence bound to it in mapBindings,
		/// from logging setup through ChooseStartUpTypeCommand.
		/// </summary>
		public override void Launch()
		{
			base.Launch();
			AppStarted appStartupSignal = injectionBinder.GetInstance<AppStarted>();
			appStartupSignal.Dispatch();
		}
		
		protected override void mapBindings()
		{
			string[] scanString = {string.Empty};
			implicitBinder.ScanForAnnotatedClasses(scanString);

			// Bound before everything else so any later binding that is resolved eagerly during
			// mapping can already receive IDateTime.
			BindTime();
			// Signals are cross-context singletons so that whoever dispatches and whoever listens
			// get the same instance. Without ToSingleton each injection would create its own
			// signal, and listeners would never see another object's dispatch.
			injectionBinder.Bind<ApplicationPausedSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<NewsUpdated>().ToSingleton().CrossContext();
			injectionBinder.Bind<SocialNetworkStateChanged>().ToSingleton().CrossContext();
			injectionBinder.Bind<FollowerChanged>().ToSingleton().CrossContext();
			injectionBinder.Bind<GymLiked>().ToSingleton().CrossContext();
			injectionBinder.Bind<FriendsExpired>().ToSingleton().CrossContext();
			injectionBinder.Bind<Constraints>().ToSingleton().CrossContext();
			injectionBinder.Bind<SaveLoaded>().ToSingleton().CrossContext();
			injectionBinder.Bind<GameSceneLoaded>().ToSingleton().CrossContext();
			injectionBinder.Bind<SwitchGameState>().ToSingleton().CrossContext();
			injectionBinder.Bind<UserTouchedScreen>().ToSingleton().CrossContext();
			injectionBinder.Bind<UserTappedOnScreen>().ToSingleton().CrossContext();
			injectionBinder.Bind<LocallySavedData>().ToSingleton().CrossContext();
			injectionBinder.Bind<CancelButtonPressed>().ToSingleton().CrossContext();
			injectionBinder.Bind<SwitchGlobalViewSignal>().ToSingleton().CrossContext();
			injectionBinder.Bind<SaveHolder>().ToSingleton().CrossContext();
			injectionBinder.Bind<PerformingLoadingStep>().ToSingleton().CrossContext();
			injectionBinder.Bind<TimerElapsed>().ToSingleton().CrossContext();
			injectionBinder.Bind<IAbTester>().To<FeaturesTester>().ToSingleton().CrossContext();
			injectionBinder.Bind<IResourcesProvider>().To<LocalResourcesProvider>().ToSingleton().CrossContext();
			// Equipment and IEquipmentInfo share one binding without ToSingleton, so each
			// injection creates a fresh Equipment rather than sharing one.
			injectionBinder.Bind<Equipment>().Bind<GalraLio.MyGym.Data.Estate.Info.IEquipmentInfo>().To<Equipment>().CrossContext();

			BindSettings();
			
			injectionBinder.Bind<LocalNewsProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<SocialFriendsUpdated>().ToSingleton().CrossContext();
			injectionBinder.Bind<ChangeSaveBehaviour>().ToSingleton().CrossContext();
			injectionBinder.Bind<NetworkStatusChanged>().ToSingleton().CrossContext();
			// PrepareJsonSettings runs once here, and every consumer receives that same settings
			// object.
			injectionBinder.Bind<JsonSerializerSettings>().ToSingleton().ToValue(PrepareJsonSettings()).CrossContext();
			injectionBinder.Bind<LocalNetworkData>().ToSingleton().CrossContext();
			injectionBinder.Bind<Network.Session>().ToSingleton().CrossContext();
			injectionBinder.Bind<AvatarLoader>().ToSingleton().CrossContext();
			injectionBinder.Bind<SavePipeline>().ToSingleton().CrossContext();
			injectionBinder.Bind<GymOwner>().ToSingleton().CrossContext();
			injectionBinder.Bind<Game>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISocialManager>().To<SocialManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<ICoroutineProvider>().To<AppRoot>().ToValue(root).ToName("Global").CrossContext();
			// Named "Global" but not cross-context, so only this context's binder can resolve it.
			injectionBinder.Bind<SignalScheduler>().ToSingleton().ToName("Global");
			injectionBinder.Bind<Network.Friends.IFriendsManager>().To<Network.Friends.NetworkFriendsManager>().ToSingleton().CrossContext();
			// Not cross-context, unlike most neighbours, so other contexts cannot resolve it
			// through this binding.
			injectionBinder.Bind<IConfigurableProvider>().To<ConfigurableProvider>().ToSingleton();
			injectionBinder.Bind<IAnalytics>().To<AnalyticsManager>().ToSingleton().CrossContext();
			injectionBinder.Bind<TutorialSharedState>().ToSingleton().CrossContext();
			// The interface and the concrete type resolve to the same singleton, so code injecting
			// either one sees the same tutorial state.
			injectionBinder.Bind<ITutorialStateProvider>().Bind<TutorialStateProvider>().To<TutorialStateProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<RestoreMyGym>().ToSingleton().CrossContext();
			injectionBinder.Bind<QuitFromApp>().ToSingleton().CrossContext();
			injectionBinder.Bind<SwitchToAnotherGym>().ToSingleton().CrossContext();

			// These two resolve their factories immediately during mapping, so every type those
			// factories inject must already be bound above.
			BindCurrencyFactory();
			BindStorableFactory();
			BindPlatformSpecificStuff(injectionBinder);
			BindRemoteConfiguration(injectionBinder);
			
			// Need to bind server API after BindRemoteConfiguration.
			injectionBinder.Bind<IServerApi>().To<ServerApi>().ToSingleton().CrossContext();

			// One XNetworkCore is created eagerly and serves both keys, so network status checks
			// and core network calls share its state.
			injectionBinder.Bind<XNetworkCore>().Bind<INetworkStatusChecker>().To<XNetworkCore>().ToValue(new XNetworkCore()).ToSingleton().CrossContext();

			// Three named save workers; callers pick one by name. Only "Online" is a singleton,
			// while "Offline" and "Friend" give a new worker per injection.
			injectionBinder.Bind<ISaveIoWorker>().To<LocalSaveWorker>().ToName("Offline").CrossContext();
			injectionBinder.Bind<ISaveIoWorker>().To<ReplyingServerSaveWorker>().ToName("Online").ToSingleton().CrossContext();
			injectionBinder.Bind<ISaveIoWorker>().To<FriendSaveIoWorker>().ToName("Friend").CrossContext();
			injectionBinder.Bind<ISavePacker>().To<SavePacker>().CrossContext();
			injectionBinder.Bind<ISaveConverter>().To<SaveConverter>().CrossContext();
			injectionBinder.Bind<ISaveParser>().To<SaveParser>().CrossContext();
			// The two conflict solvers are neither singletons nor cross-context, so each injection
			// in this context gets a new instance.
			injectionBinder.Bind<IAutoConflictSolver>().To<AutoConflictSolver>();
			injectionBinder.Bind<IManualConflictSolver>().To<ManualConflictSolver>();

			injectionBinder.Bind<ISplash>().To<SplashWithTips>().ToSingleton().CrossContext();
			injectionBinder.Bind<ILocalDataSaver>().To<PersistentLocalDataSaver>().ToSingleton().CrossContext();
			injectionBinder.Bind<IConflictView>().To<OverlayConflictView>().ToSingleton().CrossContext();
			injectionBinder.Bind<IModalConfirmWindow>().To<OverlayConfirmWindow>().ToSingleton().CrossContext();
			injectionBinder.Bind<ISocialConflictSolver>().To<ManualSocialConflictSolver>();

			// Also the trigger for the reload command sequence mapped below, so one shared
			// instance is needed for dispatches to reach it.
			injectionBinder.Bind<ReloadGameCompletely>().CrossContext().ToSingleton();

			injectionBinder.Bind<Analytics.Platforms.SoomlaGlobalContext>().ToSingleton().CrossContext();

			injectionBinder.Bind<ContactSupportRequest>().ToSingleton().CrossContext();
			injectionBinder.Bind<PurchaseFailed>().ToSingleton().CrossContext();
			injectionBinder.Bind<IapStoreInitComplete>().ToSingleton().CrossContext();
			injectionBinder.Bind<InAppTransactionFailed>().ToSingleton().CrossContext();
			injectionBinder.Bind<InAppTransactionSuccessful>().ToSingleton().CrossContext();
			injectionBinder.Bind<ILocalizationDataProvider>().To<DataTablesLocalizationDataProvider>().ToName("DataTables").CrossContext();
			// The "Initial" provider is a scene object found at mapping time, while "DataTables"
			// is built by the container. Startup commands switch from one to the other in
			// sequence.
			injectionBinder.Bind<ILocalizationDataProvider>().To(Object.FindObjectOfType<InitialLocalizationDataProvider>()).ToName("Initial").ToSingleton().CrossContext();

			// InSequence runs each command after the previous one finishes. Config fetching is
			// initialised before debug settings and global components, and fetched configs are
			// applied before the data-tables localization that follows them.
			commandBinder.Bind<AppStarted>()
				.To<Commands.Startup.InitLoggingCommand>()
				.To<SetInitialLocalizationCommand>()
				.To<InitAndroidOBBCommand>()
				.To<CheckForCorrectStartCommand>()
				.To<InitializeInAppStoreCommand>()
				.To<ActivateSecondaryInitGameObjectsCommand>()
				.To<DecideQualityCommand>()
				.To<InitSoomlaTracebackCommand>()
				.To<InititalizeAnalyticsCommand>()
				.To<InitConfigsFetchingCommand>()
				.To<CheckDebugSettingsCommand>()
				.To<SetupGlobalComponentsCommand>()
				.To<ApplyFetchedConfigsCommand>()
				.To<SetDataTablesLocalizationCommand>()
				.To<ChooseStartUpTypeCommand>()
				.InSequence();

			// The two alternative startup paths. Both start main-scene loading, then either
			// process existing saves or prepare an initial save.
			commandBinder.Bind<UsualStartupSequence>().To<StartMainSceneLoading>().To<Commands.Startup.ProcessSavesCommand>().InSequence();
			commandBinder.Bind<InitialStartUpSequence>().To<StartMainSceneLoading>().To<PrepareInitialSaveCommand>().InSequence();

			// A reload shows the splash, logs out and unloads the main scene, then reruns only
			// ChooseStartUpTypeCommand. The one-time initialisation in the AppStarted chain is
			// therefore not repeated.
			commandBinder.Bind<ReloadGameCompletely>()
				.To<ShowSplashCommand>()
				.To<LogOutFromSessionCommand>()
				.To<UnloadMainSceneCommand>()
				.To<ChooseStartUpTypeCommand>()
				.InSequence();

			commandBinder.Bind<RemoveSplash>().To<RemoveSplashCommand>();
			commandBinder.Bind<QuitFromApp>().To<QuitCommand>();
			commandBinder.Bind<SetGameObjectActiveStateByTag>().To<SetGameObjectActiveStateByTagCommand>();
			commandBinder.Bind<ContactSupportRequest>().To<ContactSupportCommand>();

			// Add-ons are registered and installed at the very end, so their installers can read
			// and add to every binding made above.
			ShouldInstall(new Addons.Xmas.XmasAddonInstaller());
			InstallAddons();
		}

		/// <summary>
		/// Settings and legal data as cross-context singletons, so every context reads and changes
		/// the same instances.
		/// </summary>
		private void BindSettings()
		{
			injectionBinder.Bind<NetworkSettings>().ToSingleton().CrossContext();
			injectionBinder.Bind<DebugSettings>().ToSingleton().CrossContext();
			injectionBinder.Bind<LegalDataProvider>().ToSingleton().CrossContext();
			injectionBinder.Bind<AppSettings>().ToSingleton().CrossContext();
		}

		/// <summary>
		/// Uses the DateTime of a DateTimeProvider found in the scene when there is one and its
		/// DateTime is not null. For example, with no such object in the scene the null-conditional
		/// yields null and a RealDateTime is bound instead.
		/// </summary>
		private void BindTime()
		{
			var dateTimeProvider = Object.FindObjectOfType<DateTimeProvider>();
			var time = dateTimeProvider?.DateTime ?? new RealDateTime();

			injectionBinder.Bind<IDateTime>().ToValue(time).CrossContext();
		}

		private void BindCurrencyFactory()
		{
			injectionBinder.Bind<CurrencyFactory>().CrossContext().ToSingleton();
			// Copies the container's singleton into a static field, so static extension code and
			// injected code use the same factory.
			CurrencyExt.CurrencyFactory = injectionBinder.GetInstance<CurrencyFactory>();
		}

		private void BindStorableFactory()
		{
			injectionBinder.Bind<StorablesFactory>().CrossContext().ToSingleton();
			// Same pattern as the currency factory: the static StorablesFactory field holds the
			// container's singleton instance.
			Storable.StorablesFactory = injectionBinder.GetInstance<StorablesFactory>();
		}

		private void InstallAddons()
		{
			// App-context installs run by descending Priority. For example, an installer with
			// priority 5 installs before one with priority 1.
			List<IAddonInstaller> sortedInstallers = addonInstallers.OrderByDescending(installer => installer.Priority).ToList();
			
			// Game-context installers and logic initializers keep registration order, and null
			// entries are skipped. ToList copies them before the install loop, so removals made in
			// the loop do not change the holder's contents.
			var gameContextInstallers = addonInstallers.Select(installer => installer.GameContextInstaller).Where(installer => installer != null).ToList();
			var logicComponentInitializers = addonInstallers.Select(installer => installer.LogicInitializer).Where(installer => installer != null).ToList();
            injectionBinder.Bind<GameContextInstallersHolder>().ToValue(new GameContextInstallersHolder(gameContextInstallers, logicComponentInitializers)).CrossContext();

            foreach (var installer in sortedInstallers)
            {
                var appCtxInstaller = installer.AppContextInstaller;
                try
                {
	                InstallAddon(appCtxInstaller);
                }
                catch (Exception exception)
                {
                    // Logs the failure and drops the installer from addonInstallers. The loop then
                    // continues with the next sorted installer, so one failing add-on does not
                    // stop the others.
                    Debug.LogError($"Error installing {installer.Name} addon. Exception details:\r\n{exception}");
                    addonInstallers.Remove(installer);
                }
            }
		}

		/// <summary>
		/// First fills the installer's injected members from this binder, then hands it the binder
		/// so it can add its own bindings.
		/// </summary>
		private void InstallAddon([CanBeNull] IContextInstaller contextInstaller)
		{
			injectionBinder.injector.Inject(contextInstaller);
			contextInstaller.ExecuteAfterBind(injectionBinder);
		}
		
		private void BindRemoteConfiguration(IInjectionBinder binder)
		{
			// DataTables.instance is created outside the container, so it is bound as a value and
			// injected by hand to receive its dependencies.
			binder.Bind<DataTables>().ToValue(DataTables.instance).CrossContext();
			binder.injector.Inject(DataTables.instance);

			ConfigFetcher fetcher = new ConfigFetcher
			{
				ServiceWrapper = new FirebaseRemoteConfigWrapper()
			};
			ConfigFetcher localMode = new ConfigFetcher
			{
				ServiceWrapper = new ResourcesConfigWrapper()
			};

			// The Firebase-backed fetcher is primary and the resources-backed fetcher is secondary
			// for applying configs.
			BackedUpConfigApplier configApplier = new BackedUpConfigApplier
			{
				Primary = fetcher,
				Secondary = localMode
			};
			
			// IConfigProvider and the Firebase-named IConfigFetcher are the same object. The
			// resources fetcher is reachable only by its FetcherOrigin name, and none of these are
			// cross-context.
			binder.Bind<IConfigProvider>().ToValue(fetcher);
			binder.Bind<IConfigFetcher>().ToValue(fetcher).ToName(FetcherOrigin.Firebase);
			binder.Bind<IConfigFetcher>().ToValue(localMode).ToName(FetcherOrigin.Resources);

			PostProcessorsFactory postProcessorsFactory = new PostProcessorsFactory();
			
			ConfigPropertyFillerFactory filledFactory = new ConfigPropertyFillerFactory()
			{
				ConfigApplier = configApplier,
				Parser = new DataProcessing.CSV.Parser()
			};
			
			// Filling chain: ConfigTypeFiller uses the filler factory, which parses CSV and
			// applies values through the backed-up applier, then runs post-processors.
			ConfigTypeFiller filler = new ConfigTypeFiller()
			{
				FillerFactory		= filledFactory,
				PostProcessorsFactory	= postProcessorsFactory
			};
			
			binder.Bind<ConfigTypeFiller>().ToValue(filler);
		}

		private JsonSerializerSettings PrepareJsonSettings()
		{
			// Dates use ISO form with seven fractional digits and the K zone specifier.
			// AssumeUniversal with AdjustToUniversal reads a timestamp without an offset as UTC
			// rather than local time.
			var isoDateTimeConverter = new Newtonsoft.Json.Converters.IsoDateTimeConverter
			{
				DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal,
				DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffK"
			};

			// Nulls are omitted when writing, absent members are filled from DefaultValue
			// attributes, unknown JSON members are ignored, and Auto adds type names only when the
			// runtime type differs from the declared one.
			var settings = new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore,
				DefaultValueHandling = DefaultValueHandling.Populate,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				TypeNameHandling = TypeNameHandling.Auto, // For dictionaries
				TypeNameAssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple,
				Culture = System.Globalization.CultureInfo.InvariantCulture,
				FloatParseHandling = FloatParseHandling.Double,
				DateFormatHandling = DateFormatHandling.IsoDateFormat,
				DateTimeZoneHandling = DateTimeZoneHandling.Utc
			};
			
			settings.Converters.Add(isoDateTimeConverter);
			// Enums are written as their names rather than numbers, so reordering enum members
			// does not change stored JSON.
			settings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
			settings.Converters.Add(new MessageJsonConverter());

			return settings;
		}

		private void BindPlatformSpecificStuff(IInjectionBinder binder)
		{
			// One AndroidPlatform instance answers all six interface keys. Its in-app manager is
			// created from it and bound as a value, so every context shares one store.
			Platform platform = new AndroidPlatform();
			binder.Bind<IGameAnalyticsKeysProvider>().Bind<IUnityAdsIdProvider>().Bind<IAppodealKeyProvider>().Bind<IStoreOpener>().Bind<ISocialNetworksProvider>().Bind<Platform>().ToValue(platform)
				.CrossContext();
			IAPManager inAppStore = platform.CreateInAppManager();
			binder.Bind<IIapStore>().ToValue(inAppStore).CrossContext();
		}
	}
}
