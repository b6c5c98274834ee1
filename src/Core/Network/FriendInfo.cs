/*
 * JSON shape of one friend entry: with OptIn, only the fields tagged with JsonProperty are read or
 * written, each under the snake_case key in its attribute, such as profile_id or need_help.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FriendInfo
    {
        [JsonProperty("profile_id")]
        public string profileId;
        [JsonProperty("title_network")]
        public SocialNetworkType SocialNetwork;
        [JsonProperty("id_network")]
        public string networkId;
        [JsonProperty("name")]
        public string name;
        [JsonProperty("level")]
        public int level;
        [JsonProperty("is_friend")]
        public bool isFriend;
        [JsonProperty("is_followee")]
        public bool isFollowee;
        [JsonProperty("need_help")]
        public bool needHelp;
    }
}
