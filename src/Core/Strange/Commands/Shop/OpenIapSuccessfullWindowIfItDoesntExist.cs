/*
 * Opens the in-app purchase success window for the purchased item, but only when no such window is
 * already in the scene. It looks for an InAppSuccessfulWindowViewModel. If none is found, it
 * dispatches a window request of type InApp whose options carry the injected item.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.Core.Strange.Commands.Shop
{
    public class OpenIapSuccessfullWindowIfItDoesntExist : Command
    {
        [Inject] public InAppItem Item { get; set; }
        [Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        public override void Execute()
        {
            // FindObjectOfType only returns active objects, so an inactive existing window does
            // not stop a new one from being requested.
            var obj = Object.FindObjectOfType<InAppSuccessfulWindowViewModel>();
            if (obj != null)
                return;
            
            WindowWithOptionsRequest.Dispatch(new InApp {}, new InAppWindowOptions()
            {
                Item = Item
            });
        }
    }
}
