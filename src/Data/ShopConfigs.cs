using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data
{
    /// <summary>
    /// A shop config row with a price, resolved after loading (DataTables, XmasConfig).
    /// </summary>
    public interface IHasPriceConfig
    {
        ItemPriceConfig PriceConfig { get; }
    }

    /// <summary>
    /// An EquipmentShop/DecorShop row: the estate type id, its name key, its model and its price.
    /// </summary>
    public class EquipDecorShopConfig : IHasPriceConfig
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Mesh { get; set; }

        public ItemPriceConfig PriceConfig { get; set; }
    }

    /// <summary>
    /// A SportResourceShop row: the resource, its name key, what one costs in FitBucks when it is
    /// missing, the restock time and its price.
    /// </summary>
    public class SportResourceConfig : IHasPriceConfig
    {
        public StorableType Id { get; set; }

        public string Name { get; set; }

        public int Bucks { get; set; }

        public float UnlockTimeSeconds { get; set; }

        public ItemPriceConfig PriceConfig { get; set; }
    }
}
