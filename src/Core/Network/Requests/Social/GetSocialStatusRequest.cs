/*
 * Queries the server about the client's account on one social network. The network, account id and
 * detail flag are fixed at construction. The first two go into the path, the flag goes into a
 * "detailed" parameter, and the reply decodes into GetSocialStatusResponseData.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class GetSocialStatusRequest : ApiRequest<GenericResponseStatus, GetSocialStatusResponseData>
    {
        private readonly SocialNetworkType network;
        private readonly string networkId;
        private readonly bool detailedResponse;

        public GetSocialStatusRequest(SocialNetworkType network, string networkId, bool detailedResponse)
        {
            this.network = network;
            this.networkId = networkId;
            this.detailedResponse = detailedResponse;
        }

        public override string Uri
        {
            get
            {
                // The enum formats as its member name. For example, client "c1" with networkId
                // "n1" gives /api/social/c1/<member name>/n1, and a null networkId leaves that
                // segment empty.
                return string.Format("/api/social/{0}/{1}/{2}", CurrentClientId, network, networkId);
            }
        }

        public override HTTPMethods Method
        {
            get
            {
                return HTTPMethods.Get;
            }
        }

        protected override IDictionary<string, string> GetParameters()
        {
            var parameters = new Dictionary<string, string>();
            // bool.ToString gives "True" or "False" with a capital first letter, and that exact
            // text is sent.
            parameters["detailed"] = detailedResponse.ToString();
            return parameters;
        }
    }
}
