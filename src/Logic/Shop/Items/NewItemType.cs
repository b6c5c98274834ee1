using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    /// <summary>
    /// A shop item the player has not looked at yet: its id and shop category.
    /// </summary>
    public class NewItemType
    {
        public int id;

        public ShopItemType category;
    }
}
