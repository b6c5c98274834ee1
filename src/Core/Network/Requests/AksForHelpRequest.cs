/*
 * Posts to the help request endpoint with the current client id and the stored eid in the URI
 * path, and expects only a GenericResponseStatus back.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class AksForHelpRequest : ApiRequest<GenericResponseStatus>
    {
        private readonly int eid;

        public AksForHelpRequest(int eid)
            => this.eid = eid;

        public override string Uri => $"api/help/{CurrentClientId}/request/equip/{eid}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
