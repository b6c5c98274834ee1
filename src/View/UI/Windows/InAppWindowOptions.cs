/*
 * Options for the in-app window; a null Item means the view model waits for the transaction.
 */
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class InAppWindowOptions : IWindowOptions
    {
        public InAppItem Item { get; set; }
    }
}
