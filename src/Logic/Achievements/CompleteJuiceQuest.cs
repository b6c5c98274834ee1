using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a juice bar order is claimed.
    /// </summary>
    public class CompleteJuiceQuest : StaticEvent<CompleteJuiceQuest.Delegate>
    {
        public delegate void Delegate();
    }
}
