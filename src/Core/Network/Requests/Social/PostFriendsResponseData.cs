/*
 * Reply shape whose JSON key conflicted_profile is read into ConflictedSave.
 */
using BestHTTP;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class PostFriendsResponseData
    {
        [JsonProperty("conflicted_profile")]
        public string ConflictedSave { get; set; }
    }
}
