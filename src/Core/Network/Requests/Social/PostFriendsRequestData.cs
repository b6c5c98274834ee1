/*
 * Body for PostFriendsRequest: the friend ids plus the network enum's name as text.
 */
using System.Collections.Generic;

namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class PostFriendsRequestData
    {
        public List<string> FriendIds { get; set; }
        public string Network { get; set; }
    }
}
