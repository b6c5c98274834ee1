/*
 * Maps each config type to one shared creator instance and returns its item. It falls back to a
 * 100-coin default item when the type is unknown, the creator cannot create, or anything throws.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.Utils;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class WheelItemsFactory
    {
        /// <summary>
        /// The creators are built here rather than by the container, so CreateItem has to inject
        /// them itself.
        /// </summary>
        private readonly IDictionary<WheelItemType, WheelItemCreator> creators =
            new Dictionary<WheelItemType, WheelItemCreator>
            {
                {WheelItemType.Currency, new CurrencyWheelItemCreator()},
                {WheelItemType.Juice, new JuiceItemCreator()},
                {WheelItemType.Expand, new ExpandItemCreator()},
                {WheelItemType.Storage, new StorageItemCreator()},
                {WheelItemType.Fruit, new FruitItemCreator()},
                {WheelItemType.SportResource, new SportResourceItemCreator()},
                {WheelItemType.Repair, new RepairItemCreator()},
            };

        [Inject]
        public IInjectionBinder Binder { get; set; }

        /// <summary>
        /// Each access builds a new instance, with Weight 0 and the default Type.
        /// </summary>
        public WheelItem DefaultItem =>
            new WheelItem {Reward = new CurrencyReward(100.Of(CurrencyType.Coins), null, false)};

        public WheelItem CreateItem(WheelItemConfig config)
        {
            try
            {
                // An unknown type throws KeyNotFoundException, which the catch below turns into
                // the default item.
                var creator = creators[config.Type];

                // Injection runs on every call so that the creator's properties, such as JuiceBar
                // or ShoppingProvider, are filled in before CanCreate reads them.
                Binder.injector.Inject(creator, false);

                if (creator.CanCreate)
                    return creator.Create(config);
            }
            catch (Exception e)
            {
                Debug.LogError(string.Format("Error while trying to create Wheel Item: {0}, returning default", e));
            }

            return DefaultItem;
        }
    }
}
