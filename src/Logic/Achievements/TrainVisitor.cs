using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a visitor's quest is claimed and the trained visitor leaves.
    /// </summary>
    public class TrainVisitor : StaticEvent<TrainVisitor.Delegate>
    {
        public delegate void Delegate();
    }
}
