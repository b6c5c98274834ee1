/*
 * Builds SportResource items from the sport resources in the default shop that are not locked by a
 * gym expand, choosing one of them at random.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class SportResourceItemCreator : ResourceWheelItemCreator
    {
        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }

        public override bool CanCreate => AvailableSportResources.Any();
        protected override WheelItemType ItemType => WheelItemType.SportResource;

        protected override StorableType ResourceType => RandomFrom(AvailableSportResources);

        /// <summary>
        /// The list is rebuilt on each access, so CanCreate and ResourceType query the shop
        /// separately.
        /// </summary>
        private List<StorableType> AvailableSportResources =>
            ShoppingProvider.DefaultShop.GetItems<SportResourceShopItem>()
                .Where(item => !item.GetLock().IsLockedByGymExpand)
                .Select(item => item.StorableType).ToList();
    }
}
