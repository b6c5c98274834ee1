using Newtonsoft.Json;

namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// Base of the concrete currencies; T is the currency class itself, so Create returns it
    /// typed. Read from JSON through its "amount" field.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class Currency<T> : ICurrency where T : Currency<T>, new()
    {
        [JsonProperty("amount")]
        public int Amount { get; private set; }

        public abstract CurrencyType Type { get; }

        public abstract float BucksExchangeRate { get; }

        protected Currency()
        {
        }

        protected Currency(int amount)
        {
            Amount = amount;
        }

        public static T Create(int amount)
        {
            var currency = new T();
            currency.Amount = amount;
            return currency;
        }

        public override string ToString()
        {
            return Amount.ToString();
        }
    }
}
