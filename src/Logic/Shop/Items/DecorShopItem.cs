/*
 * Decor entry in the estate shop, built from an EquipDecorShopConfig through the shared estate
 * preparation, that also exposes the estate's style.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using Data;
    using View.UI.Windows;
    using View.UI.Windows.Locks;

    public class DecorShopItem : EstateShopItem
    {
        public override ShopItemType Type => ShopItemType.Decor;

        public override string Category => "Decor";

        public int Style => Estate.style;

        /// <summary>
        /// Locks by level only when the price level, which PrepareEquipDecor takes from the estate
        /// type, is above the player's level; equal levels unlock.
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

        public static DecorShopItem Prepare(EquipDecorShopConfig row)
        {
            return PrepareEquipDecor<DecorShopItem>(row);
        }
    }
}
