/*
 * Holds the options ShopWindow reads when it opens: the category, the scroll lock, and which
 * resource or estate type to scroll to.
 */
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class ShopWindowOptions : IWindowOptions
    {
        public ShopItemType Category { get; set; }
        public bool ScrollLocked { get; set; }
        public StorableType ShowResource { get; set; }
        public EstateType ShowEstateType { get; set; }
    }
}
