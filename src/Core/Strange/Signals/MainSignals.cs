/*
 * App-wide signals with at most one payload each: a Player, a bool, a GenericNetworkStatus, a
 * SupportRequest, a SetGameObjectActiveStateByTagRequest, or nothing.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Strange.Commands.Technical;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class SwitchToAnotherGym : Signal<Player>
    {
    }
    public class RestoreMyGym : Signal
    {
    }
    public class TimerElapsed : Signal
    {
    }

    public class ReloadGameCompletely : Signal
    {
    }

    public class ReloadGym : Signal
    {
    }

    /// <summary>
    /// The bool comes straight from Unity's OnApplicationPause through UnityEventsListener.
    /// </summary>
    public class ApplicationPausedSignal : Signal<bool>
    {
    }
    
    public class RefreshMessages : Signal
    {
    }
    
    public class SwitchGlobalViewSignal : Signal<bool>
    {
    }
    
    public class CancelButtonPressed : Signal
    {
    }

    public class NetworkStatusChanged : Signal<GenericNetworkStatus>
    {
    }
    
    /// <summary>
    /// The payload is a mutable SupportRequest object; SupportRequest.SaveLoadingFailed gives a
    /// prefilled one.
    /// </summary>
    public class ContactSupportRequest : Signal<SupportRequest>
    {
    }

    public class QuitFromApp : Signal<bool>
    {
    }

    public class SetGameObjectActiveStateByTag : Signal<SetGameObjectActiveStateByTagRequest>
    {
    }

    public class NewsUpdated : Signal
    {
    }
}
