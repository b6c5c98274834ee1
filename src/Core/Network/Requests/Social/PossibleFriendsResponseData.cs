/*
 * Shape of the possible-friends reply. Each key uses IgnoreAndPopulate, so a key missing from the
 * JSON leaves its field at the type default: a null array, a default DateTime and zero seconds.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    [JsonObject]
    public class PossibleFriendsResponseData
    {
        [JsonProperty("suggestions",DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public FriendInfo[] records;

        [JsonProperty("expires_in",DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public DateTime myRecord;

        [JsonProperty("seconds_till_expire",DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public float secondsTillExpire;

    }
}
