/*
 * Posts to the profile revoke endpoint for the current client id and expects only a
 * GenericResponseStatus.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class RevokeConsentRequest : ApiRequest<GenericResponseStatus>
    {
        public RevokeConsentRequest()
        {
        }

        public override string Uri => $"/api/profile/revoke/{CurrentClientId}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
