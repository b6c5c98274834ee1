/*
 * Carries the content of one modal dialog: texts, icon, optional price, which brush preview to
 * show and whether a cancel button appears.
 */
using GalraLio.MyGym.Logic.Shop.Items;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public class DialogRequest
    {
        /// <summary>
        /// Default sets the strings to empty and the price to ItemPrice.Default; ShowCancel and
        /// both brush flags stay false and Icon stays null.
        /// </summary>
        public static DialogRequest Default = new DialogRequest()
        {
            Header = string.Empty,
            Message = string.Empty,
            ConfirmText = string.Empty,
            Price = ItemPrice.Default
        };

        public string Header { get; set; }
        public string Message { get; set; }
        public bool ShowCancel { get; set; }
        public Sprite Icon { get; set; }
        public ItemPrice Price { get; set; }
        public bool ShowFloorBrush { get; set; }
        public bool ShowWallBrush { get; set; }
        public string ConfirmText { get; set; }
    }
}
