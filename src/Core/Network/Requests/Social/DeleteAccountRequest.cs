/*
 * Posts to the profile delete endpoint for the current client id and expects only a
 * GenericResponseStatus.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class DeleteAccountRequest : ApiRequest<GenericResponseStatus>
    {
        public DeleteAccountRequest()
        {
        }

        public override string Uri => $"/api/profile/delete/{CurrentClientId}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
