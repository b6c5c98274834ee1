using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when the reward of a daily bonus day is taken.
    /// </summary>
    public class GetDailyBonus : StaticEvent<GetDailyBonus.Delegate>
    {
        public delegate void Delegate();
    }
}
