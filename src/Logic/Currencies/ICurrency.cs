using GalraLio.MyGym.Data.PlayerProfile;

namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// An amount of one currency; BucksExchangeRate is the price of one unit in FitBucks.
    /// </summary>
    public interface ICurrency : IHasAmount
    {
        CurrencyType Type { get; }

        float BucksExchangeRate { get; }
    }
}
