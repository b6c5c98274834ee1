using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a rewarded video has been watched to the end.
    /// </summary>
    public class WatchAd : StaticEvent<WatchAd.Delegate>
    {
        public delegate void Delegate();
    }
}
