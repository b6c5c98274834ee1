/*
 * POSTs a list of friend ids and their social network for the current client. Both are held until
 * GetRequestData packs them into a PostFriendsRequestData body, with the network turned into its
 * enum name.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class PostFriendsRequest : ApiRequest<GenericResponseStatus>
    {
        private List<string> friends;
        private SocialNetworkType network;

        public PostFriendsRequest(List<string> friends, SocialNetworkType network)
        {
            this.friends = friends;
            this.network = network;
        }

        public override string Uri
        {
            get
            {
                return string.Format("/api/friends/{0}", CurrentClientId);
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
            var data = new PostFriendsRequestData();
				// The caller's list object itself goes into the body, so changes made to that list
				// after construction, but before this runs, are sent too.
				data.FriendIds = friends;
				data.Network = network.ToString();
            return data;
        }
    }
}
