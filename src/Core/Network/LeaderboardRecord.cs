/*
 * Holds one leaderboard row; under OptOut every public field is serialized by its own name, and
 * only score, SocialNetwork and networkId carry extra default-value settings.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network
{
    [JsonObject(MemberSerialization.OptOut)]
    public class LeaderboardRecord
    {
        /// <summary>
        /// 1-indexed value. If it is zero then this value is invalid.
        /// </summary>
        public int index;
        public int level;
        public bool isFriend;
        public bool isFollowee;
        public string name;
        public string profileId;
        /// <summary>
        /// IgnoreAndPopulate omits a zero score when writing and, when reading, sets the field to
        /// its default if the key is missing.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int score;

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public SocialNetworkType SocialNetwork;
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public string networkId;

        public static LeaderboardRecord Default
        {
            get
            {
                // Each get builds a new record that differs from a fresh one only by marking the
                // network as Error.
                var rec = new LeaderboardRecord();
                rec.SocialNetwork = SocialNetworkType.Error;
                return rec;
            }
        }
    }
}
