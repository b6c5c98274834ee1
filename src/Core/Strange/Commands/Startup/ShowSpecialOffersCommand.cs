/*
 * Shows the special offers window at startup when the game is in main mode, an offer is available
 * and the local debug no-promo mode is off. It hides the splash, fetches pending offers and
 * requests the window. The command stays retained until the GUI reports a window closing.
 */
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.Logics;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Startup
{
    public class ShowSpecialOffersCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public GalraLio.MyGym.Logic.Core.Game Game { get; set; }

        [Inject]
        public WindowRequestSignal WindowRequest { get; set; }

        [Inject]
        public IOffersProvider SpecialOffers { get; set; }

        [Inject]
        public ISplash Splash { get; set; }

        private GUIRoot gui;

        public override void Execute()
        {
            if (!Game.IsInMainMode || !SpecialOffers.AnyAvailable || LocalDebugData.NoPromoMode)
                return;

            Retain();
            Splash.Hide(null);

            SpecialOffers.FetchPendingOffers();

            gui = Object.FindObjectOfType<GUIRoot>();
            gui.windows.OnWindowCloseEvent += OnWindowClosed;

            WindowRequest.Dispatch(new GalraLio.MyGym.View.UI.WindowTypes.SpecialOffers());
        }

        /// <summary>
        /// Runs on the first window-close event of any type; it unsubscribes before Release so the
        /// handler fires only once per execution.
        /// </summary>
        private void OnWindowClosed(WindowType type)
        {
            gui.windows.OnWindowCloseEvent -= OnWindowClosed;
            Release();
        }
    }
}
