/*
 * Posts the removal of mailbox message mailId for the current client, with both ids in the URI
 * path; only a GenericResponseStatus comes back.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class RemoveMessageRequest : ApiRequest<GenericResponseStatus>
    {
        private readonly string mailId;

        public RemoveMessageRequest(string mailId)
            => this.mailId = mailId;

        public override string Uri => $"api/mailbox/{CurrentClientId}/{mailId}/remove";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
