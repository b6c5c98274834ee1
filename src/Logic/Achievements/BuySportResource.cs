using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a sport resource is bought in the shop; carries the shop item.
    /// </summary>
    public class BuySportResource : StaticEvent<BuySportResource.Delegate, SportResourceShopItem>
    {
        public delegate void Delegate(SportResourceShopItem item);
    }
}
