/*
 * Social signals whose single payload comes from the type argument: a list of Player, one Player,
 * an int or nothing. Listeners receive that value as the Dispatch argument.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Network.Friends;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class SocialFriendsUpdated : Signal<List<Player>>
    {
    }

    public class FollowerChanged : Signal<Player>
    {
    }

    public class GymLiked : Signal<int>
    {
    }

    public class FriendsExpired : Signal
    {
    }

    public class FixHelpRequested : Signal<int>
    {
    }

    public class FixHelpRequestShared : Signal
    {
    }
    
    public class FixHelpProvided : Signal<int>
    {
    }
}
