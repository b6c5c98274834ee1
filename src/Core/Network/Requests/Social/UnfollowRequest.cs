/*
 * Posts an unfollow of followeeId by the current client, with both ids in the URI path, and
 * expects only a GenericResponseStatus.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class UnfollowRequest : ApiRequest<GenericResponseStatus>
    {
        private readonly string followeeId;

        public UnfollowRequest(string followeeId)
            => this.followeeId = followeeId;

        public override string Uri => $"api/followers/unfollow/{CurrentClientId}/{followeeId}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
