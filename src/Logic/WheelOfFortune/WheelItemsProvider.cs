/*
 * Produces exactly twelve wheel items. It creates one item per config entry through the factory,
 * then passes the list through each registered modifier in registration order, and finally pads
 * the list with default items or truncates it to twelve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class WheelItemsProvider : IWheelItemsProvider
    {
        [Inject]
        public WheelItemsFactory WheelItemsFactory { get; set; }
        [Inject]
        public DataTables DataTables { get; set; }
        [Inject]
        public IInjectionBinder Binder { get; set; }
       
        /// <summary>
        /// With 9 prepared items, 3 defaults are appended; with 15, only the first 12 are kept.
        /// </summary>
        private const int WheelItemsCount = 12;

        private readonly List<IWheelItemsModifier> modifiers = new List<IWheelItemsModifier>();

        public List<WheelItem> GetItems()
        {
            var preparedItems = PrepareItems();
            var modifiedItem = TryToModifyItems(preparedItems);

            if (modifiedItem.Count < WheelItemsCount)
                modifiedItem.AddRange(Enumerable.Range(0, WheelItemsCount - modifiedItem.Count)
                    .Select(i => WheelItemsFactory.DefaultItem).ToList());

            if (modifiedItem.Count > WheelItemsCount)
                modifiedItem = modifiedItem.Take(WheelItemsCount).ToList();

            return modifiedItem;
        }

        public void RegisterWheelItemsModifier(IWheelItemsModifier modifier)
        {
            modifiers.Add(modifier);
        }

        private List<WheelItem> PrepareItems()
        {
            var items = new List<WheelItem>();
            
            foreach (var itemConfig in DataTables.WheelOfFortuneConfig.Items)
                items.Add(WheelItemsFactory.CreateItem(itemConfig));

            return items;
        }

        private List<WheelItem> TryToModifyItems(List<WheelItem> items)
        {
            // This is a shallow copy: if a modifier throws, the original list order comes back,
            // but changes made inside shared items stay.
            var clonedItems = items.ToList();

            try
            {
                foreach (var modifier in modifiers)
                {
                    // Each run injects the modifiers before they are used, because they arrive
                    // through registration rather than from the container.
                    Binder.injector.Inject(modifier, false);
                    items = modifier.Modify(items);
                }

                return items;
            }
            catch (Exception e)
            {
                // One failing modifier discards the results of every modifier that ran before it.
                Debug.LogError(string.Format("Error while trying to modify WoF items, returning deault: {0}", e));
                return clonedItems;
            }
        }
    }
}
