/*
 * Shared base for equipment and decor shop items, holding the mesh prefab and the estate type read
 * from the data tables.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    public abstract class EstateShopItem : ShopItem
    {
        public string MeshPrefab { get; protected set; }
        public EstateType Estate { get; protected set; }

        /// <summary>
        /// The price level comes from the estate type's level requirement and replaces whatever
        /// ItemPrice read from the config. Both estateTypes lookups throw for an unknown id.
        /// </summary>
        protected static T PrepareEquipDecor<T>(EquipDecorShopConfig config)
            where T : EstateShopItem, new()
        {
            var level = DataTables.instance.estateTypes[config.Id].levelRequirement;

            T item = new T
            {
                Id = config.Id,
                Name = Loc.Get(config.Name),
                Price = new ItemPrice(config.PriceConfig)
                {
                    Level = level,
                },
                MeshPrefab = config.Mesh,
                Estate = DataTables.instance.estateTypes[config.Id],
            };

            return item;
        }
    }
}
