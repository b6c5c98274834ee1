/*
 * Signal carrying a SocialNetworkType and its SocialNetworkState, in that order.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class SocialNetworkStateChanged : Signal<SocialNetworkType, SocialNetworkState>
    {
    }
}
