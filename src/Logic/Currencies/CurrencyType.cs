using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// The wallet's currencies; saves and messages store them by name ("Coins", "FitBucks",
    /// "Platinum").
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CurrencyType
    {
        None,
        Coins,
        FitBucks,
        Platinum
    }
}
