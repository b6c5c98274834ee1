/*
 * Wall item in the interior shop: it works like a floor, but its sprite comes from the wall
 * loader, purchases are recorded as walls, and the view model asks for a wall preview.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using System.Threading.Tasks;
    using MyGym.Core.Content;
    using UnityEngine;
    using View.UI.Windows;

    public class WallShopItem : InteriorShopItem
    {
        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; }

        public override ShopItemType Type => ShopItemType.Floor;

        /// <summary>
        /// Name is built from Id; for example, Id 7 gives Wall#7.
        /// </summary>
        public override string Name => $"Wall#{Id}";

        public override string Category => "Walls";

        public override bool ShowWallPreview => true;

        public override bool AlreadyBought => ShoppingProvider.IsOwned(this);

        protected override Task<Sprite> LoadSprite()
        {
            return ResourcesProvider.GetWallSpriteAsync(Id);
        }

        public override void OnItemBought()
        {
            ShoppingProvider.AddWall(this);
        }
    }
}
