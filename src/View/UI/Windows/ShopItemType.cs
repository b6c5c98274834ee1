/*
 * Lists the shop item categories, with None first so it is the default value of the enum.
 */
namespace GalraLio.MyGym.View.UI.Windows
{
    public enum ShopItemType
    {
        None,
        Equipment,
        Interior,
        Decor,
        SportEquipment,
        SportResources,
        Bank,
        Floor,
        Walls
    }
}
