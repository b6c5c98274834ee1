/*
 * Holds the Christmas event configuration read from remote config: decor and interior shop lists
 * and the timeline, plus fixed limits. The post-processor attached to DecorShop passes the whole
 * container to PostProcess. That method then resolves prices for both shop lists, and
 * BindInteriors walks the interior list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Addons.Xmas
{
    public class XmasConfig
    {
        public const string Xmas = "Xmas";

        [Inject]
        public CurrencyFactory CurrencyFactory { get; set; }

        [Inject]
        public DataTables DataTables { get; set; }

        /// <summary>
        /// The post-processor hangs on this property, so both shop lists are processed when it is
        /// handled.
        /// </summary>
        [ConfigJsonProperty(Key = "Xmas_DecorShop", PostProcessor = typeof(XmasConfigsPostProcessor))]
        public EquipDecorShopConfig[] DecorShop { get; set; }
        
        [ConfigJsonProperty(Key = "Xmas_InteriorShop")]
        public InteriorShopConfig[] InteriorShop { get; set; }

        [ConfigJsonProperty(Key = "Xmas_Timeline")]
        public XmasTimelineConfig Timeline { get; set; }
        
        /// <summary>
        /// This returns a fixed value; it is not read from remote config.
        /// </summary>
        public int MinLevelToParticipate
        {
            get
            {
                return 6;
            }
        }

        public int GiftsLimit
        {
            get
            {
                return 40;
            }
        }
        
        public void PostProcess()
        {
            PostDeserializeCurrencies();
            BindInteriors();
        }

        private class XmasConfigsPostProcessor : IConfigPostProcessor
        {
            public void Process(object container, PropertyInfo pi)
            {
                var xmasConfig = (XmasConfig) container;
                xmasConfig.PostProcess();
            }
        }

        private void PostDeserializeCurrencies()
        {
            PostSerializeConfigList(DecorShop);
            PostSerializeConfigList(InteriorShop);
        }

        private void PostSerializeConfigList(IEnumerable<IHasPriceConfig> configs)
        {
            // A null list makes foreach throw, so both shop arrays must be present before
            // PostProcess runs.
            foreach (var config in configs)
            {
                PostDeserializeShopConfig(config);
            }
        }

        private void BindInteriors()
        {
            foreach (var config in InteriorShop)
            {
            }
        }

        private void PostDeserializeShopConfig(IHasPriceConfig config)
        {
            try
            {
                // If building a price currency throws, the error is logged and the price is
                // rebuilt with CurrencyFactory.CreateCoins as the factory.
                config.PriceConfig.PostDeserialize(CurrencyFactory.Create);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
                config.PriceConfig.PostDeserialize(CurrencyFactory.CreateCoins);
            }
        }
    }
}
