/*
 * Builds the default shop's catalogue from the data tables, in this order: equipment, decor,
 * floors, walls, sport equipment, sport resources, special offers and bank items. Floor and wall
 * items are merged with saved purchases so that owned entries are restored instead of offered
 * fresh. The sell coefficient comes from the equipment balance data.
 */
using System.Linq;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.IAP;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.SpecialOffers;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    public class DefaultShop : Shop
    {
        [Inject] public IOffersProvider SpecialOffersProvider { get; set; }
        [Inject] public IResourcesProvider ResourcesProvider { get; set; }
        [Inject] public IIapStore IapStore { get; set; }
        [Inject] public DataTables DataTables { get; set; }

        public override string Id => Default;
        public override float SellCoefficient => DataTables.balanceData.Equipment.sellMultiplier;

        protected override void FillItems(ShopSaveModel saveModel)
        {
            Items.AddRange(DataTables.shopEquip.Select(EquipShopItem.Prepare));
            Items.AddRange(DataTables.shopDecor.Select(DecorShopItem.Prepare));

            // The save model may be null, in which case null is passed and Prepare treats it as an
            // empty purchase list.
            Prepare<FloorShopItem>(saveModel?.PurchasedFloors, DataTables.FloorShop, id => ResourcesProvider.FloorExists(id));
            Prepare<WallShopItem>(saveModel?.PurchasedWalls, DataTables.WallShop, id => ResourcesProvider.WallExists(id));

            Items.AddRange(DataTables.sportEquipment.Select(SportEquipShopItem.Prepare));
            Items.AddRange(DataTables.sportResources.Select(SportResourceShopItem.Prepare));

            Items.AddRange(SpecialOffersProvider.ShopItems);
            // Each bank config entry is parsed together with the IAP store into a bank item.
            foreach (var item in DataTables.BankConfig)
                Items.Add(BankShopItem.Parse(item, IapStore));
        }

        /// <summary>
        /// Restores purchased ids whose resource still exists, then adds config items not already
        /// restored. For example, purchased {0, 3} where resource 3 no longer exists restores 0
        /// only, and config ids 0 to 4 then add 1, 2, 3 and 4.
        /// </summary>
        private void Prepare<T>(System.Collections.Generic.List<int> purchased, InteriorShopConfig[] shop, System.Func<int, bool> existenceCheck) where T : InteriorShopItem, new()
        {
            var inDeedPurchased = new System.Collections.Generic.List<InteriorShopItem>();

            // A null purchase list is treated as empty, so the loop below is safe.
            purchased = purchased ?? new System.Collections.Generic.List<int>();
            foreach (var id in purchased)
            {
                if (existenceCheck(id))
                {
                    inDeedPurchased.Add(InteriorShopItem.Restore<T>(id));
                }
            }

            Items.AddRange(inDeedPurchased);
            foreach (var interiorShopItem in shop.Select(InteriorShopItem.Prepare<T>))
            {
                // Deduplicates by Id so that an owned item isn't also listed as a fresh one.
                if (inDeedPurchased.All(item => item.Id != interiorShopItem.Id))
                    Items.Add(interiorShopItem);
            }
        }
    }
}
