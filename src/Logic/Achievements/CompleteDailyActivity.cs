using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a daily activity is done (a daily task claimed, a bonus video watched...).
    /// </summary>
    public class CompleteDailyActivity : StaticEvent<CompleteDailyActivity.Delegate>
    {
        public delegate void Delegate();
    }
}
