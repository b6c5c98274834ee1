/*
 * Posts a follow of followeeId by the current client, with both ids in the URI path, and expects
 * only a GenericResponseStatus.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class FollowRequest : ApiRequest<GenericResponseStatus>
    {
        private readonly string followeeId;

        public FollowRequest(string followeeId)
            => this.followeeId = followeeId;

        public override string Uri => $"api/followers/follow/{CurrentClientId}/{followeeId}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
