/*
 * Abstract base for items sold through the app store, adding analytics, a free flag and the
 * members for granting, reverting and reporting a purchase.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using MyGym.Core.Analytics;
    using MyGym.Core.Assets;
    using Currencies;
    using UnityEngine;
    using UnityEngine.Purchasing;
    using View.UI;

    public abstract class InAppItem : ShopItem
    {
        [Inject]
        public IAnalytics Analytics { get; set; }

        public bool IsFree { get; set; }

        /// <summary>
        /// True only when a Price object was set.
        /// </summary>
        public bool HasSoftPrice => Price != null;

        public abstract string InAppId { get; }

        public abstract Sprite Icon { get; protected set; }

        public abstract void GiveToPlayer(bool silently = true);

        public abstract void Rollback();

        public abstract System.Collections.Generic.List<ICurrency> Currencies { get; }

        /// <summary>
        /// Does nothing by default; subclasses override it to report the purchased Product.
        /// </summary>
        public virtual void OnItemBought(Product product)
        {}
    }
}
