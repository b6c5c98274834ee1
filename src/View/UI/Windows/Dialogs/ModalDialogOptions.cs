/*
 * Bundles a request with the two callbacks that ModalDialogWindow copies into its view model.
 */
using System;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public class ModalDialogOptions : IWindowOptions
    {
        public DialogRequest Request { get; set; }
        public Action OnConfirm { get; set; }
        public Action OnCancel { get; set; }
    }
}
