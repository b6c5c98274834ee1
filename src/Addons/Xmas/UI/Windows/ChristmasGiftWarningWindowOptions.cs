/*
 * Options carrying the reason the warning window shows.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasGiftWarningWindowOptions : IWindowOptions
    {
        public WarningReason Reason { get; set; }
    }
}
