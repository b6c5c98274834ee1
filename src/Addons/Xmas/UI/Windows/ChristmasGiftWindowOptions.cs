/*
 * Options for the gift window: how many gifts to unpack.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasGiftWindowOptions : IWindowOptions
    {
        public int GiftCount { get; set; }
    }
}
