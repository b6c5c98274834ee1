/*
 * Base for floor and wall items in the interior shop. Prepare creates an item from a config row
 * and Restore from a saved id; the injected ShoppingProvider then answers ownership and newness.
 * GetSprite loads the image once and caches it, and PrepareViewModel bundles price, lock,
 * ownership and the preview flag for the UI.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using System.Linq;
    using System.Threading.Tasks;
    using MyGym.Core.Content;
    using Facade;
    using UnityEngine;
    using View.UI.Windows;
    using View.UI.Windows.Locks;

    public abstract class InteriorShopItem : ShopItem
    {
        private Sprite sprite;

        [Inject]
        public ShoppingProvider ShoppingProvider { get; set; }

        public override bool AvailableToBuy => !AlreadyBought;

        /// <summary>
        /// Queries the provider on every read and matches both category and id.
        /// </summary>
        public bool IsNew => ShoppingProvider.GetNew()
            .Any(type => type.category == Type && type.id == Id);

        public virtual bool ShowWallPreview => false;

        public abstract bool AlreadyBought { get; }

        /// <summary>
        /// A null result is not cached, so the next call loads again; calls made before the first
        /// load finishes each start their own load.
        /// </summary>
        public async Task<Sprite> GetSprite()
        {
            if (sprite != null) { return sprite; }
            sprite = await LoadSprite();
            return sprite;
        }

        /// <summary>
        /// Locks only when the price level is above the player's level; equal levels unlock.
        /// </summary>
        public override Lock GetLock()
        {
            Lock @lock;
            if (Price.Level > PlayerProfile.level)
            {
                @lock = new LevelLock(Price.Level);
            }
            else
            {
                @lock = new NoLock();
            }

            return @lock;
        }

        public InteriorShopItemViewModel PrepareViewModel()
        {
            var model = new InteriorShopItemViewModel();
            model.Data = this;
            model.Price = Price;
            model.Lock = GetLock();
            model.IsOwned = AlreadyBought;
            model.ShowWallPreview = ShowWallPreview;

            return model;
        }

        public static T Prepare<T>(InteriorShopConfig row) where T : InteriorShopItem, new()
        {
            var item = new T
            {
                Id = row.Id,
                Price = new ItemPrice(row.PriceConfig)
            };
            return item;
        }

        /// <summary>
        /// Restored items get ItemPrice.Default, a one-coin price with level 0, rather than their
        /// configured price.
        /// </summary>
        public static T Restore<T>(int id) where T : InteriorShopItem, new()
        {
            var item = new T()
            {
                Id = id,
                Price = ItemPrice.Default
            };
            return item;
        }

        protected abstract Task<Sprite> LoadSprite();
    }
}
