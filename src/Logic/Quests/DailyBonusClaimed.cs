using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Quests
{
    /// <summary>
    /// Raised when the player claims the daily bonus.
    /// </summary>
    public class DailyBonusClaimed : StaticEvent<DailyBonusClaimed.Delegate>
    {
        public delegate void Delegate();
    }
}
