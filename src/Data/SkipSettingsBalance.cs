/*
 * Balance data for skipping, filled only by JSON deserialization: cost per minute, free and
 * advertisement thresholds, a ratio, and an advertisement placement name.
 */
using Newtonsoft.Json;

namespace GalraLio.MyGym.Data
{
    [JsonObject(MemberSerialization.Fields)]
    public class SkipSettingsBalance
    {
        [JsonProperty]
        public readonly float skipCostPerMinute;
        [JsonProperty]
        public readonly float freeSkipThreshold;
        [JsonProperty]
        public readonly float advertisementSkipThreshold;
        [JsonProperty]
        public readonly float skipRatio;
        [JsonProperty]
        public readonly string skipForAdvertisementPlacement;
    }
}
