using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    /// <summary>
    /// A shop item the player has not looked at yet: its id and shop category. A value type, so
    /// each entry added to a list is a copy.
    /// </summary>
    public struct NewItemType
    {
        public int id;

        public ShopItemType category;
    }
}
