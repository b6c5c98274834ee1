/*
 * Signal that passes its one bool argument to each listener.
 */
using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    public class ResetAccount : Signal<bool>
    {
    }
}
