using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a sportsman is sold in the sport agency.
    /// </summary>
    public class SellSportsman : StaticEvent<SellSportsman.Delegate>
    {
        public delegate void Delegate();
    }
}
