using System;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.Utils;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    /// <summary>
    /// Offers an amount of the currency named by the config's subtype ("Coins", "FitBucks" or
    /// "Platinum").
    /// </summary>
    public class CurrencyWheelItemCreator : WheelItemCreator
    {
        public override WheelItem Create(WheelItemConfig config)
        {
            var currencyType = (CurrencyType) Enum.Parse(typeof(CurrencyType), config.Subtype);

            return new WheelItem
            {
                Type = WheelItemType.Currency,
                Reward = new CurrencyReward(CalculateAmount(config).Of(currencyType), null, false),
                Weight = config.Weight
            };
        }
    }
}
