/*
 * Starts the logic layer's standalone components after injection. It initializes LogicGuard and
 * the Facebook bonus listener, then runs a mode-specific initializer chosen by Game.IsInMainMode.
 * Last, it injects and prepares each logic initializer held by GameContextInstallersHolder. The
 * mode initializers are created with new rather than by the command binder, so Execute injects
 * them by hand before running them.
 */
using GalraLio.MyGym.Addons;
using GalraLio.MyGym.Core.Analytics.EventRouters;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Providers;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logics;
using GalraLio.MyGym.Core.Legal;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class InitStandaloneLogicComponentsCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }

        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }

        [Inject]
        public LogicGuard LogicGuard { get; set; }

        [Inject]
        public FacebookBonusListener FacebookBonusListener { get; set; }

        [Inject]
        public ISaver Saver { get; set; }

        [Inject]
        public GameContextInstallersHolder GameContextInstallersHolder { get; set; }

        [Inject]
        public SocialEventsRouter SocialEventsRouter { get; set; }

        public override void Execute()
        {
            LogicGuard.Init();
            FacebookBonusListener.Initialize();

            // The cast to Command gives both branches of the conditional a common type.
            var specificLogics = Game.IsInMainMode ? new MainModeInitializer() as strange.extensions.command.impl.Command : new DemoModeInitializer();
            // Without this call MainModeInitializer's [Inject] properties would stay null, and its
            // Execute would dereference them.
            Binder.injector.Inject(specificLogics);
            specificLogics.Execute();

            // Each initializer is injected before Prepare so its dependencies are set; they are
            // prepared in the order the holder yields them.
            foreach (var initializer in GameContextInstallersHolder.LogicInitializer)
            {
                Binder.injector.Inject(initializer);
                initializer.Prepare();
            }
        }
    }


    /// <summary>
    /// Prepares the main-mode logic components in a fixed order: purchases processor, offers, news,
    /// shopping, wallet, legal, then storage.
    /// </summary>
    internal class MainModeInitializer : strange.extensions.command.impl.Command
    {
        [Inject]
        public InAppPurchasesProcessor InAppPurchasesProcessor { get; set; }

        [Inject]
        public SpecialOffersProvider SpecialOffers { get; set; }

        [Inject]
        public SaveScheduler SaveScheduler { get; set; }

        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }

        [Inject]
        public INewsProvider NewsProvider { get; set; }

        [Inject]
        public IRewarder Rewarder { get; set; }

        [Inject]
        public IWallet Wallet { get; set; }

        [Inject]
        public IUserLegal UserLegal { get; set; }

        [Inject]
        public IStorage Storage { get; set; }

        public override void Execute()
        {
            InAppPurchasesProcessor.Prepare();
            SpecialOffers.Prepare();
            ((LogicComponent)NewsProvider).Prepare();
            ShoppingProvider.Prepare();
            ((LogicComponent)Wallet).Prepare();
            ((LogicComponent)UserLegal).Prepare();
            ((LogicComponent)Storage).Prepare();
        }
    }


    /// <summary>
    /// Chosen when the game is not in main mode; it prepares nothing.
    /// </summary>
    internal class DemoModeInitializer : strange.extensions.command.impl.Command
    {
        public override void Execute()
        {
        }
    }
}
