/*
 * Shop entry for sport equipment in the sport club room, built from a table row by Prepare.
 * GetLock checks the player level against the price level first, then the room's expand level
 * against the item's required upgrade level, and returns NoLock when both pass. Count counts
 * unlocked owned pieces of this estate, and CanPlaceMore asks the equipment manager for a free
 * locked slot.
 */
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.View.UI.Windows.Locks;
using UnityEngine;
using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    public class SportEquipShopItem : EstateShopItem
    {
        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public IEquipmentManager EquipmentManager { get; set; }

        public override ShopItemType Type
        {
            get { return ShopItemType.SportEquipment; }
        }

        public override string Category
        {
            get { return "SportEquipment"; }
        }

        /// <summary>
        /// Only unlocked equipment whose estate type id equals this item's Id is counted.
        /// </summary>
        public int Count => EquipmentManager.equipment.Count(
            p => p.Value.estateType.id == Id && !p.Value.isLocked
            );

        public int RequiredUpgradeLevel { get; protected set; }

        public override Lock GetLock()
        {
            if (Price.Level > PlayerProfile.level)
            {
                return new LevelLock(Price.Level);
            }
            // When no table row has this required upgrade level, no expand lock is built and the
            // item falls through to NoLock.
            if (RequiredUpgradeLevel > RoomManager.Get<SportClubRoom>().ExpandLevel)
            {
                SportEquipConfig[] sportEquip = DataTables.instance.sportEquipment
                    .Where(e => e.RequiredUpgradeLevel == RequiredUpgradeLevel)
                    .ToArray();
                if (sportEquip.Any())
                {
                    // The lock names the localized room of the first row with that upgrade level.
                    return new GymExpandLock(Loc.Get(sportEquip.First().RoomLocId));
                }
            }

            return new NoLock();
        }

        public bool CanPlaceMore()
        {
            return EquipmentManager
                .FindAvailableLockedStaticEquipment(RoomType.SportClub, Id) != null;
        }

        public static SportEquipShopItem Prepare(SportEquipConfig tableItem)
        {
            // The estate type is looked up by the row's Id, so both tables must share ids.
            var item = new SportEquipShopItem
            {
                Name = Loc.Get(tableItem.Name),
                Id = tableItem.Id,
                RequiredUpgradeLevel = tableItem.RequiredUpgradeLevel,
                Price = new ItemPrice(tableItem.PriceConfig),
                MeshPrefab = tableItem.Mesh,
                Estate = DataTables.instance.estateTypes[tableItem.Id],
            };
            return item;
        }
    }
}
