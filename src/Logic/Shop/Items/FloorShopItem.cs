/*
 * Floor item in the interior shop: its sprite is loaded asynchronously by id from the resources
 * provider, ownership is checked through the shopping provider, and buying records the floor
 * there.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using System.Threading.Tasks;
    using MyGym.Core.Content;
    using UnityEngine;
    using View.UI.Windows;

    public class FloorShopItem : InteriorShopItem
    {
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }

        public override ShopItemType Type => ShopItemType.Floor;

        /// <summary>
        /// Name is built from Id; for example, Id 4 gives Floor#4.
        /// </summary>
        public override string Name => $"Floor#{Id}";

        public override string Category => "Floors";

        public override bool AlreadyBought => ShoppingProvider.IsOwned(this);

        protected override Task<Sprite> LoadSprite()
        {
            return ResourcesProvider.GetFloorSpriteAsync(Id);
        }

        public override void OnItemBought()
        {
            ShoppingProvider.AddFloor(this);
        }
    }
}
