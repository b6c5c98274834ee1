using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    /// <summary>
    /// Main record for particular shop. Can't be serialized by itself. 
    /// </summary>
    public abstract class Shop
    {
        [Inject]
        public IInjectionBinder Binder { get; set; }
        
        /// <summary>
        /// Id of the shop that InAppPurchasesProcessor and PurchaseFailedCommand read items from.
        /// </summary>
        public const string Default = "Default"; 
        
        public abstract string Id { get; }
        public abstract float SellCoefficient { get; }
        protected List<ShopItem> Items = new List<ShopItem>();
        
        protected abstract void FillItems(ShopSaveModel saveModel);

        protected Shop()
        {
        }

        /// <summary>
        /// Get all items of specified type
        /// </summary>
        public List<T> GetItems<T>() where T : ShopItem
        {
            // Returns a new list on every call, filtered by runtime type, so callers can change it
            // without affecting the shop.
            return Items.OfType<T>().ToList();
        }
        
        /// <summary>
        /// To be called just before logic facade to serialize player data on game startup
        /// Since some of the items might use the facade to deserialize their data this call has to be complete before logic facade is completed.
        /// </summary>
        public void Prepare(ShopSaveModel saveModel)
        {
            // The items have to be created before injection, because the loop below only injects
            // what FillItems has added. Binder must already be injected by the time this runs.
            FillItems(saveModel);

            foreach (var item in Items)
            {
                Binder.injector.Inject(item);
            }
        }
    }
}
