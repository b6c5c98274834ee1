/*
 * Extension methods that turn an int into a currency value, and that convert or label existing
 * currencies.
 */
using GalraLio.MyGym.Logic.Currencies;
using UnityEngine;

namespace GalraLio.Utils {
    public static class CurrencyExt {
        public static CurrencyFactory CurrencyFactory { get; set; }

        public static T Of<T>(this int amount) where T : Currency<T>, new() {
            return Currency<T>.Create(amount);
        }

        /// <summary>
        /// The static CurrencyFactory must be assigned first; while it is null this throws
        /// NullReferenceException.
        /// </summary>
        public static ICurrency Of(this int amount, CurrencyType type) {
            return CurrencyFactory.Create(type, amount);
        }

        public static FitBucks ToFitBucks(this ICurrency currency) {
            // Rounds up: if amount × rate is 2.5, the result is 3 FitBucks.
            int bucksAmount = Mathf.CeilToInt(currency.Amount * currency.BucksExchangeRate);
            return bucksAmount.Of<FitBucks>();
        }

        public static string AnalyticsKey(this ICurrency currency) {
            // Coins are reported as "Gold"; every other type uses its enum name.
            if (currency.Type == CurrencyType.Coins)
                return "Gold";

            return currency.Type.ToString();
        }
    }
}
