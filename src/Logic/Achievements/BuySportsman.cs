using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a sportsman is bought in the sport agency.
    /// </summary>
    public class BuySportsman : StaticEvent<BuySportsman.Delegate>
    {
        public delegate void Delegate();
    }
}
