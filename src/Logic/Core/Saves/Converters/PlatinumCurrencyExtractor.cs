/*
 * Handles the 22-to-23 step. It moves the Platinum amount out of the profile's stored resources
 * into a Wallet account of its own. It also retags lane quest rewards that gave Platinum as a
 * resource so that they name Platinum directly. The two steps edit separate parts of the save and
 * do not depend on each other.
 */
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves.Converters
{
    public class PlatinumCurrencyExtractor : IncrementalSaveConverter
    {
        public PlatinumCurrencyExtractor()
        {
        }

        protected override bool CanConvertFromVersion(int version)
        {
            return version == 22;
        }

        protected override int GoalVersion => 23;

        protected override void ConvertInternal(JObject jObject)
        {
            ExtractResource(jObject);
            ConvertLaneRewards(jObject);
        }

        /// <summary>
        /// A questDatas that is missing or is not an array ends the step. Only rewards with
        /// rewardType Resource and itemId Platinum change, and they keep their itemId. For example,
        /// {rewardType: Resource, itemId: Platinum} becomes {rewardType: Platinum, itemId:
        /// Platinum}.
        /// </summary>
        private void ConvertLaneRewards(JObject jObject)
        {
            JArray laneQuests = jObject["LaneQuestPersistentData"]?["questDatas"] as JArray;
            if (laneQuests == null)
                return;

            foreach (var jLaneQuestData in laneQuests)
            {
                var rewards = (JArray) jLaneQuestData["rewards"];
                foreach (JToken reward in rewards)
                {
                    var isPlatinumRes = reward["rewardType"].Value<string>() == "Resource" &&
                                        reward["itemId"].Value<string>() == "Platinum";
                    if (!isPlatinumRes) continue;
                    
                    reward["rewardType"] = "Platinum";
                }
            }
        }

        private static void ExtractResource(JObject jObject)
        {
            const string platinum = "Platinum";
            var profileResourcesResource = jObject["PlayerProfile"]?["storageData"]?["resources"]?[platinum];
            // A missing Platinum resource gives 0, so a Wallet still gains a Platinum account with
            // amount 0.
            int value = profileResourcesResource?.Value<int>() ?? 0;
            // The value's parent is its property, so the whole Platinum key is deleted from
            // resources rather than set to null.
            profileResourcesResource?.Parent.Remove();

            var accounts = jObject["Wallet"]?["accounts"] as JArray;
            // The new account goes after the first one, so [Coins, FitBucks] becomes [Coins,
            // Platinum, FitBucks]. When there is no accounts array, no account is added.
            accounts?.First.AddAfterSelf(new JObject
            {
                new JProperty("currency", platinum),
                new JProperty("amount", value)
            });
        }
    }
}
