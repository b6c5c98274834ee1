/*
 * Creates a Wallet for any save at version 17 or below. It reads coins and fitBucks from
 * PlayerProfile.data and stores them as two accounts in the order Coins, then FitBucks.
 */
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class WalletExtractor : IncrementalSaveConverter
    {
        public WalletExtractor() { }

        protected override bool CanConvertFromVersion(int version)
        {
            return version <= 17;
        }

        protected override int GoalVersion => 18;

        protected override void ConvertInternal(JObject jObject)
        {
            int coins = (int)jObject["PlayerProfile"]["data"]["coins"];
            int crystals = (int)jObject["PlayerProfile"]["data"]["fitBucks"];

            // Add, unlike indexer assignment, throws if a Wallet property already exists. For
            // example, coins 150 and fitBucks 4 give accounts [{Coins, 150}, {FitBucks, 4}], and
            // PlatinumCurrencyExtractor later inserts its account after the first of these.
            jObject.Add(new JProperty("Wallet", new JObject(
                new JProperty("accounts", new JArray(
            new JObject(
                    new JProperty("currency", "Coins"), 
                    new JProperty("amount", coins)),
                new JObject(
                    new JProperty("currency", "FitBucks"), 
                    new JProperty("amount", crystals)))))));
        }
    }
}
