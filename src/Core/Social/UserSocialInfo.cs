/*
 * Plain data holder for a user's profile on one social network: a display name, a network-specific
 * id, an email, the source network, and a list of friends as strings.
 */
using System.Collections.Generic;

namespace GalraLio.MyGym.Core.Social
{
    public class UserSocialInfo
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Email { get; set; }
        public SocialNetworkType SocialNetwork { get; set; }
        public List<string> Friends { get; set; }
    }
}
