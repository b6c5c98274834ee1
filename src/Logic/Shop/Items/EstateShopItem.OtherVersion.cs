/*
 * Estate decor shop items built from config rows. PrepareEquipDecor fills the name, id, required
 * storables and price. GetLock checks the player's level before the inventory slots of the
 * required storables. UpdateIsNewStatus compares the item with the shopping provider's list of
 * unseen items. The hash is built from Id, Type and the required storables.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.Estate;
    using JetBrains.Annotations;
    using Plugins.Tweens;
    using Storables;
    using UnityEngine;
    using Utils;
    using View.UI.Windows;
    using View.UI.Windows.Locks;

    public abstract class EstateShopItem : ShopItem
    {
        private const float AdditionalScale = 1.1f;

        public bool IsNew { get; protected set; }

        /// <summary>
        /// Scans the estate table on each read for the level-1 row of this Id; First throws when no
        /// such row exists.
        /// </summary>
        public EstateType Estate => DataTables.instance.estates.First(c => c.Value.estate == Id && c.Value.lvl == 1).Value;

        public int Radius => Estate.radius;

        [NotNull]
        private List<Storable> Required { get; set; } = new List<Storable>();

        /// <summary>
        /// Required has a private setter, so this factory is the shown way to fill it; the row's
        /// name goes through Loc.Get before it is stored.
        /// </summary>
        public static T PrepareEquipDecor<T>(EquipDecorShopConfig row) where T : EstateShopItem, new()
        {
            var item = new T
            {
                Name = Loc.Get(row.Name),
                Id = row.Id,
                Required = row.Required,
                Price = new ItemPrice(row.PriceConfig),
            };
            return item;
        }

        public override int GetHashCode()
        {
            // Sums the id, the type and the type of each required item or individual, so the order
            // of Required does not change the hash. For example, Id 5, Type 2 and one item of type
            // 3 give 10.
            var hashCode = Id + (int)Type;
            foreach (var storable in Required)
            {
                var item = storable as StorableItem;
                if (item != null)
                {
                    hashCode += (int)item.Type;
                }

                var individual = storable as StorableIndividual;
                if (individual != null)
                {
                    hashCode += (int)individual.Type;
                }
            }
            return hashCode;
        }

        public override bool Equals(System.Object obj)
        {
            // Only EstateShopItem instances can compare equal, and == on this type checks reference
            // identity.
            var otherEquipment = obj as EstateShopItem;
            if (otherEquipment == null)
            {
                return false;
            }
            return this == otherEquipment;
        }

        /// <summary>
        /// The level check comes first: a price level of 5 with the player at level 3 gives
        /// LevelLock(5) even when a required storable is missing. Otherwise the first required
        /// storable with no inventory slots gives its ItemLock.
        /// </summary>
        public override Lock GetLock()
        {
            if (Price.Level > PlayerProfile.level)
            {
                return new LevelLock(Price.Level);
            }

            if (Required.Count > 0)
            {
                foreach (var storable in Required)
                {
                    var item = storable as StorableItem;
                    if (item != null)
                    {
                        if (Inventory.GetTypePmtTotalSlots(item.Type) < 1)
                        {
                            return new ItemLock(item.Type);
                        }
                    }

                    var individual = storable as StorableIndividual;
                    if (individual != null)
                    {
                        if (Inventory.GetIndvTotalSlots(individual.Type) < 1)
                        {
                            return new ItemLock(individual.Type);
                        }
                    }
                }
            }

            return new NoLock();
        }

        public void UpdateIsNewStatus()
        {
            List<NewItemType> newItems = ShoppingProvider.GetNew();
            // An entry must match both the category and the id.
            IsNew = newItems.Any(type => type.category == Type && type.id == Id);
        }
    }
}
