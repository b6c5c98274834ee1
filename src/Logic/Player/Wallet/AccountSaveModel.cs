/*
 * JSON shape of one saved account, mapping currency type, balance and total spent to short
 * lowercase keys.
 */
namespace GalraLio.MyGym.Logic.Player.Wallet
{
    using Newtonsoft.Json;
    using Currencies;

    public class AccountSaveModel
    {
        [JsonProperty("currency")]
        public CurrencyType Type { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("spent")]
        public int Spent { get; set; }
    }
}
