using System;

namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// Builds a currency from its type and amount, e.g. for prices read from the config tables.
    /// </summary>
    public class CurrencyFactory
    {
        /// <summary>
        /// Throws for None or an unknown type.
        /// </summary>
        public ICurrency Create(CurrencyType type, int amount)
        {
            switch (type)
            {
                case CurrencyType.Coins:
                    return Currency<Coins>.Create(amount);
                case CurrencyType.FitBucks:
                    return Currency<FitBucks>.Create(amount);
                case CurrencyType.Platinum:
                    return Currency<Platinum>.Create(amount);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, "Unknown currency type");
            }
        }

        /// <summary>
        /// Same signature as Create, but always gives coins: the fallback for a price whose
        /// currency can not be made.
        /// </summary>
        public ICurrency CreateCoins(CurrencyType type, int amount)
        {
            return Currency<Coins>.Create(amount);
        }
    }
}
