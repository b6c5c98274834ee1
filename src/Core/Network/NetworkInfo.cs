/*
 * Names a player's social network account; OptIn serializes just these three tagged fields under
 * their snake_case keys.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network
{
    [JsonObject(MemberSerialization.OptIn)]
    public class NetworkInfo
    {
        [JsonProperty("title_network")]
        public SocialNetworkType SocialNetwork;
        [JsonProperty("id_network")]
        public string networkId;
        [JsonProperty("name")]
        public string name;
    }
}
