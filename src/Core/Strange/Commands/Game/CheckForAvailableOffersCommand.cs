/*
 * Opens the special offers window when the offers provider has pending offers, and keeps the
 * command alive while that window is shown. Execute retains the command and subscribes to the
 * GUIRoot window-close event. It then dispatches the window request with the offers copied into an
 * array. The close handler unsubscribes and releases.
 */
using System.Linq;
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Offers;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Game
{
    public class CheckForAvailableOffersCommand : Command
    {
        private GUIRoot gui;
        [Inject] public IOffersProvider SpecialOffers { get; set; }
        [Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        public override void Execute()
        {
            var offers = SpecialOffers.FetchPendingOffers();

            // With no pending offers the command ends here without retaining, so no close handler
            // is attached.
            if (!offers.Any())
                return;

            Retain();
            
            gui = Object.FindObjectOfType<GUIRoot>();
            gui.windows.OnWindowCloseEvent += OnWindowClosed;
        
            WindowWithOptionsRequest.Dispatch(
                new View.UI.WindowTypes.SpecialOffers(),
                new SpecialOffersWindowOptions()
                {
                    Offers = offers.ToArray()
                });
        }
        
        /// <summary>
        /// Runs when any window type closes, not only the offers window. The first close
        /// unsubscribes and releases.
        /// </summary>
        private void OnWindowClosed(WindowType type)
        {
            gui.windows.OnWindowCloseEvent -= OnWindowClosed;
            Release();
        }
    }
}
