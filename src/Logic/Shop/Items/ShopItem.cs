/*
 * Base for every shop entry: subclasses supply type, category and lock, and their builders set id,
 * name and price. The injected player profile serves level checks. By default an item is not
 * available to buy and does nothing when bought.
 */
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.Windows.Locks;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    public abstract class ShopItem
    {

        public abstract ShopItemType Type { get; }

        public abstract string Category { get; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        public int Id { get; protected set; }

        public virtual string Name { get; protected set; }

        public ItemPrice Price { get; protected set; }

        public abstract Lock GetLock();

        public virtual bool AvailableToBuy => false;

        public virtual void OnItemBought() { }
    }
}
