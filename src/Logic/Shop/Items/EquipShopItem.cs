/*
 * Equipment entry in the estate shop whose lock combines a level check and a gym-size check.
 * Prepare reuses the shared estate preparation and adds the trainer level from the same estate
 * type table, and GetLock asks the injected equipment manager whether the item fits.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using Data;
    using Data.Estate;
    using Estate;
    using View.UI.Windows;
    using View.UI.Windows.Locks;

    public class EquipShopItem : EstateShopItem
    {
        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        public override ShopItemType Type => ShopItemType.Equipment;

        public override string Category => "Equipment";

        public int TrainerLevel { get; protected set; }

        public static EquipShopItem Prepare(EquipDecorShopConfig row)
        {
            var item = PrepareEquipDecor<EquipShopItem>(row);
            // The estateTypes indexer throws when the id is missing.
            item.TrainerLevel = DataTables.instance.estateTypes[item.Id].trainerLevelRequirement;
            return item;
        }

        /// <summary>
        /// The level lock is checked first, so a gym-size lock appears only once the level is met.
        /// </summary>
        public override Lock GetLock()
        {
            if (Price.Level > PlayerProfile.level)
            {
                return new LevelLock(Price.Level);
            }

            var gymSize = NeededSize();
            if (gymSize > 0)
            {
                return new GymSizeLock(gymSize);
            }

            return new NoLock();
        }

        /// <summary>
        /// Returns 0 when the id has no estate type or the manager allows the purchase; otherwise
        /// returns the square the manager reports as needed.
        /// </summary>
        private int NeededSize()
        {
            EstateType type;
            if (DataTables.instance.estateTypes.TryGetValue(Id, out type))
            {
                var canPlace = EquipmentManager.IsCanBuyThis(Id);
                if (canPlace == false)
                {
                    return EquipmentManager.SquareNeedForThis(Id);
                }
            }

            return 0;
        }
    }
}
