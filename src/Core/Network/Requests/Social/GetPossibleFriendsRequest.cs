/*
 * Builds a GET, allowed in read-only mode, that asks for suggested friends of the current client
 * and decodes the reply into PossibleFriendsResponseData. A 404 is not treated as an error.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using System.Net;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class GetPossibleFriendsRequest : ApiRequest<GenericResponseStatus, PossibleFriendsResponseData>
    {
        public GetPossibleFriendsRequest() { }

        public override bool IsAllowedInReadOnly
        {
            get { return true; }
        }

        public override string Uri
        {
            get
            {
                return string.Format("/api/followers/find/{0}", CurrentClientId);
            }
        }

        public override HTTPMethods Method
        {
            get
            {
                return HTTPMethods.Get;
            }
        }

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, GenericResponseStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            // This runs after the base entries, so it replaces any base mapping for 404: a 404
            // reports Ok instead of an error status.
            statusHandlings[HttpStatusCode.NotFound] = GenericResponseStatus.Ok;
        }
    }
}
