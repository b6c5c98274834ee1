/*
 * GETs like data for profileId as seen by the current client and parses it into LikesResponseData.
 */
using BestHTTP;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class GetLikesRequest : ApiRequest<GenericResponseStatus, LikesResponseData>
    {
        private readonly string profileId;

        public GetLikesRequest(string profileId)
            => this.profileId = profileId;

        public override bool IsAllowedInReadOnly => true;
        public override string Uri => $"api/likes/{CurrentClientId}/{profileId}";
        public override HTTPMethods Method => HTTPMethods.Get;
    }

    public class LikesResponseData
    {
        /// <summary>
        /// With IgnoreAndPopulate, missing keys leave Likes at 0 and Liked at false.
        /// </summary>
        [JsonProperty("likes", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int Likes;

        [JsonProperty("liked", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public bool Liked;
    }
}
