/*
 * Uploads the user's social identity and friend ids for one network. All values are read out of
 * UserSocialInfo at construction and sent as FriendsApiPostRequestData to a path ending in the
 * network's enum name. Only 201 is listed as acceptable, and the status handling reports 201 as
 * Conflict while 403 and 404 both become AnotherIDUsed. The reply body decodes into
 * PostFriendsResponseData.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using System.Net;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class SendFriendsRequest : ApiRequest<SendFriendsStatus, PostFriendsResponseData>
    {
        private readonly string socialNetworkName;
        private readonly string socialNetworkId;
        private readonly string name;
        private readonly string email;
        private readonly string[] friendsIDs;

        public SendFriendsRequest(UserSocialInfo info)
        {
            // The enum's member name is used only as the last path segment, not in the body.
            this.socialNetworkName = info.SocialNetwork.ToString();
            this.socialNetworkId = info.Id;
            this.name = info.Name;
            this.email = info.Email;
            this.friendsIDs = info.Friends.ToArray();
        }

        public override string Uri
        {
            get
            {
                return string.Format("/api/friends/{0}/{1}", CurrentClientId, socialNetworkName);
            }
        }

        protected override HttpStatusCode[] AcceptableCodes
        {
            get
            {
                return new[]
                {
                    HttpStatusCode.Created,
                };
            }
        }

        public override HTTPMethods Method
        {
            get
            {
                return HTTPMethods.Post;
            }
        }

        protected override object GetRequestData()
        {
            // A null email is sent as an empty string and a null friend array as an empty array.
            // Id and name pass through unchanged, null included.
            return new FriendsApiPostRequestData(socialNetworkId, name, email ?? string.Empty, friendsIDs ?? new string[0]);
        }

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, SendFriendsStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            // These entries are added after the base ones and replace any base mapping for the
            // same codes, so the only acceptable code, 201, reports Conflict.
            statusHandlings[HttpStatusCode.Created] = SendFriendsStatus.Conflict;
            statusHandlings[HttpStatusCode.Forbidden] = SendFriendsStatus.AnotherIDUsed;
            statusHandlings[HttpStatusCode.NotFound] = SendFriendsStatus.AnotherIDUsed;
        }
    }

    public class FriendsApiPostRequestData
    {
        public string id;
        public string name;
        public string email;
        public string[] friends;

        public FriendsApiPostRequestData(string id, string name, string email, string[] friends)
        {
            this.id = id;
            this.name = name;
            this.friends = friends;
            this.email = email;
        }
    }
}
