/*
 * Registers the Christmas event as an addon. The installer builds one XmasLogic and hands it both
 * to the game-context installer and as LogicInitializer, so every game context binds that same
 * instance. The app installer binds the config and the server API as cross-context singletons. It
 * then replaces the bound IConfigurableProvider with one that wraps the old provider and the
 * XmasConfig. The game installer relies on its injected Config, DateTime and Game, which must be
 * filled before ExecuteAfterBind runs.
 */
using GalraLio.MyGym.Addons.Xmas.Logic;
using GalraLio.MyGym.Addons.Xmas.Network;
using GalraLio.MyGym.Addons.Xmas.Santa;
using GalraLio.MyGym.Addons.Xmas.Tree;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.FacadesBase;
using strange.extensions.injector.api;

namespace GalraLio.MyGym.Addons.Xmas
{
    /// <summary>
    /// The Christmas event. The application context gets the event's config (filled with the
    /// game's configs from the Xmas_* keys) and the server's gift API; each game context gets the
    /// timeline, the event logic, Santa's condition and the tree's handlers for the player's own
    /// gym or a friend's.
    /// </summary>
    public class XmasAddonInstaller : IAddonInstaller
    {
        private readonly XmasLogic logic = new XmasLogic();

        public XmasAddonInstaller()
        {
            AppContextInstaller = new XmasAppContextInstaller();
            GameContextInstaller = new XmasGameContextInstaller(logic);
        }

        public string Name => XmasConfig.Xmas;

        public int Priority => 0;

        public IContextInstaller AppContextInstaller { get; }

        public IContextInstaller GameContextInstaller { get; }

        public LogicComponent LogicInitializer => logic;
    }

    public class XmasAppContextInstaller : IContextInstaller
    {
        public void ExecuteAfterBind(IInjectionBinder binder)
        {
            binder.Bind<XmasConfig>().ToSingleton().CrossContext();
            binder.Bind<IXmasServerApi>().To<XmasServerApi>().ToSingleton().CrossContext();

            // Order matters: the existing provider has to be fetched before it is unbound, and
            // XmasConfig must already be bound (above) for GetInstance to return it.
            var gameConfigurables = binder.GetInstance<IConfigurableProvider>();
            binder.Unbind<IConfigurableProvider>();
            binder.Bind<IConfigurableProvider>()
                .ToValue(new AddonConfigurableProvider(gameConfigurables, binder.GetInstance<XmasConfig>()));
        }
    }

    public class XmasGameContextInstaller : IContextInstaller
    {
        private readonly XmasLogic logic;

        public XmasGameContextInstaller(XmasLogic logic)
        {
            this.logic = logic;
        }

        [Inject]
        public XmasConfig Config { get; set; }

        [Inject]
        public IDateTime DateTime { get; set; }

        [Inject]
        public Game Game { get; set; }

        public void ExecuteAfterBind(IInjectionBinder binder)
        {
            // Each game context gets its own timeline, built from the config's Timeline and driven
            // by the injected clock.
            binder.Bind<XmasTimeline>().ToValue(new XmasTimeline(Config.Timeline) {DateTime = DateTime});
            binder.Bind<IXmasLogic>().ToValue(logic);
            binder.Bind<SantaAppearanceCondition>().ToSingleton();

            // The provider type follows the game's mode: MyTreeHandlerProvider in main mode,
            // FriendTreeHandlerProvider otherwise.
            if (Game.IsInMainMode)
                binder.Bind<TreeHandlerProvider>().To<MyTreeHandlerProvider>().ToSingleton();
            else
                binder.Bind<TreeHandlerProvider>().To<FriendTreeHandlerProvider>().ToSingleton();
        }
    }
}
