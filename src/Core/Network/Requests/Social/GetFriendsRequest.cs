/*
 * Fetches the current client's friends and networks with a GET that is allowed in read-only mode,
 * and maps 404 to NotExists. The response type starts both arrays empty, so a partial reply still
 * yields usable collections.
 */
using System.Collections.Generic;
using System.Net;
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class GetFriendsRequest : ApiRequest<GetFriendsStatus, FriendsApiGetResponseData>
    {
        public GetFriendsRequest()
        {
        }

        public override bool IsAllowedInReadOnly => true;
        public override string Uri => $"/api/friends/{CurrentClientId}";
        public override HTTPMethods Method => HTTPMethods.Get;

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, GetFriendsStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            statusHandlings[HttpStatusCode.NotFound] = GetFriendsStatus.NotExists;
        }
    }

    public class FriendsApiGetResponseData
    {
        public FriendInfo[] friends;
        public NetworkInfo[] networks;

        public FriendsApiGetResponseData(FriendInfo[] friends, NetworkInfo[] networks)
        {
            this.friends = friends;
            this.networks = networks;
        }

        /// <summary>
        /// Starts with empty arrays rather than null, so a missing key leaves an empty array,
        /// although an explicit JSON null still replaces it.
        /// </summary>
        public FriendsApiGetResponseData()
        {
            friends = new FriendInfo[] { };
            networks = new NetworkInfo[] { };
        }
    }
}
