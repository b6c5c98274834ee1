/*
 * Price of a shop item, made of a list of currencies, a list of player resources and a required
 * level. It can be built empty, from one currency, or from an ItemPriceConfig, whose currency list
 * is used as is and whose resource map becomes Resource entries. The extension class classifies a
 * price as coins-only, bucks-only or resources-only, picks out the first coins or bucks entry, and
 * converts the whole price into FitBucks.
 */
namespace GalraLio.MyGym.Logic.Shop.Items
{
    using System.Collections.Generic;
    using System.Linq;
    using Currencies;
    using Data;
    using PlayerProfile = MyGym.Data.PlayerProfile;
    using Storables;
    using Utils;

    public class ItemPrice
    {
        public List<ICurrency> Currencies { get; set; } = new List<ICurrency>();

        public List<PlayerProfile.Resource> Resources { get; set; } = new List<PlayerProfile.Resource>();

        public ItemPrice()
        {}

        public ItemPrice(ICurrency amount, int level = 0) {
            Currencies = new List<ICurrency>() {amount};
            Level = level;
        }

        public ItemPrice(ItemPriceConfig config)
        {
            Level = config.Level;
            Currencies = config.Currencies;
            // A missing resource map gives an empty list, so later Any and Sum calls never see
            // null.
            Resources = config.Resources?.Select(
                    pair => new PlayerProfile.Resource(pair.Key, pair.Value))
                .ToList() ?? new List<PlayerProfile.Resource>();
        }

        public static ItemPrice Default => new ItemPrice(1.Of<Coins>());

        public int Level { get; set; }

        public override string ToString()
        {
            // Joins the currency, resource and level texts with ", " and then cuts the trailing
            // separator; the level entry guarantees at least one element. Union also drops
            // repeated texts. For one currency and level 3, the result is the currency text
            // followed by ", 3 lvl".
            var prices =
                Currencies.Select(currency => currency.ToString())
                    .Union(Resources.Select(res => res.ToString()))
                    .Union(new[] {$"{Level} lvl"})
                    .Aggregate(string.Empty, (res, next) => res + next + ", ", 
                        res => res.Remove(res.Length - 2));
            return prices;
        }
    }

    public static class ItemPriceExtensions
    {
        /// <summary>
        /// True only for a price with no resources and exactly one currency, and that currency is
        /// Coins; an empty currency list fails the OfType check.
        /// </summary>
        public static bool IsCoinsOnly(this ItemPrice price)
        {
            if (price.Resources.Any())
            {
                return false;
            }

            if (price.Currencies.Count > 1)
            {
                return false;
            }

            var coins = price.Currencies.OfType<Coins>().FirstOrDefault();
            if (coins == null)
            {
                return false;
            }

            return true;
        }

        public static bool IsBucksOnly(this ItemPrice price)
        {
            if (price.Resources.Any())
            {
                return false;
            }

            if (price.Currencies.Count > 1)
            {
                return false;
            }

            var bucks = price.Currencies.OfType<FitBucks>().FirstOrDefault();
            if (bucks == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when there are no currencies and at least one resource, so an empty price returns
        /// false.
        /// </summary>
        public static bool IsResourcesOnly(this ItemPrice price)
        {
            if (price.Currencies.Any())
            {
                return false;
            }

            return price.Resources.Any();
        }

        /// <summary>
        /// Returns null when no Coins entry exists.
        /// </summary>
        public static Coins Coins(this ItemPrice price)
        {
            var coin = price.Currencies.OfType<Coins>().FirstOrDefault();
            return coin;
        }

        public static FitBucks FitBucks(this ItemPrice price)
        {
            var bucks = price.Currencies.OfType<FitBucks>().FirstOrDefault();
            return bucks;
        }

        /// <summary>
        /// Adds each currency's FitBucks value plus each resource's exchange price times its
        /// amount; for example, one resource of amount 2 priced at 5 adds 10.
        /// </summary>
        public static FitBucks ToFitBucks(this ItemPrice price)
        {
            var amount = price.Currencies.Sum(currency => currency.ToFitBucks().Amount);
            amount += price.Resources.Sum(resource => CurrencyExchange.PriceInFitbucks(resource.Type) * resource.Amount);
            return new FitBucks(amount);
        }
    }
}
