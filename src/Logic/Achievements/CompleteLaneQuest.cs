using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a sport lane quest is claimed.
    /// </summary>
    public class CompleteLaneQuest : StaticEvent<CompleteLaneQuest.Delegate>
    {
        public delegate void Delegate();
    }
}
