using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Data.Sport
{
    /// <summary>
    /// A SportEquipShop row: the estate type id of the sport machine, its name key, its model, the
    /// room name key, the sport club expand level it needs and its price.
    /// </summary>
    public class SportEquipConfig : IHasPriceConfig
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Mesh { get; set; }

        public string RoomLocId { get; set; }

        public int RequiredUpgradeLevel { get; set; }

        public ItemPriceConfig PriceConfig { get; set; }
    }
}
