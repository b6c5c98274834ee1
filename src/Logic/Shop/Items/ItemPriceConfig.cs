using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Storables;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Logic.Shop.Items
{
    /// <summary>
    /// A price as the shop configs give it: {Level, Currencies: [{type, amount}], Resources:
    /// {id: count}}. The currencies are made by PostDeserialize with the currency factory once the
    /// tables are loaded.
    /// </summary>
    public class ItemPriceConfig
    {
        public class CurrencyEntry
        {
            [JsonProperty("type")]
            public CurrencyType Type { get; set; }

            [JsonProperty("amount")]
            public int Amount { get; set; }
        }

        /// <summary>
        /// Player level the item needs.
        /// </summary>
        public int Level { get; set; }

        [JsonProperty("Currencies")]
        public List<CurrencyEntry> CurrencyEntries { get; set; } = new List<CurrencyEntry>();

        [JsonIgnore]
        public List<ICurrency> Currencies { get; private set; } = new List<ICurrency>();

        public Dictionary<StorableType, int> Resources { get; set; } = new Dictionary<StorableType, int>();

        /// <summary>
        /// Makes the currencies of the entries with the factory (type, amount).
        /// </summary>
        public void PostDeserialize(Func<CurrencyType, int, ICurrency> createCurrency)
        {
            Currencies = (CurrencyEntries ?? new List<CurrencyEntry>())
                .Select(entry => createCurrency(entry.Type, entry.Amount))
                .ToList();
        }
    }

    /// <summary>
    /// A Floor/WallShop row: the floor or wall id and its price.
    /// </summary>
    public class InteriorShopConfig : IHasPriceConfig
    {
        public int Id { get; set; }

        public ItemPriceConfig PriceConfig { get; set; }
    }
}
