using strange.extensions.signal.impl;

namespace GalraLio.MyGym.Core.Strange.Signals
{
    /// <summary>
    /// A step of an equipment repair, with the equipment's id (bound in the game mode context).
    /// </summary>
    public class RepairStepSignal : Signal<int>
    {
    }
}
