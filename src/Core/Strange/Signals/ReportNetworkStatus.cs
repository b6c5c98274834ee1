/*
 * Implicitly bindable signal carrying a GenericNetworkStatus, the same payload type
 * NetworkStatusChanged uses.
 */
using strange.extensions.signal.impl;
using GalraLio.MyGym.Core.Network;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    [Implements]
    public class ReportNetworkStatus : Signal<GenericNetworkStatus>
    {
    }
}
