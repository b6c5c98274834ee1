using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when fruits are harvested from a tree; carries the fruit and the amount.
    /// </summary>
    public class HarvestFruits : StaticEvent<HarvestFruits.Delegate, StorableType, int>
    {
        public delegate void Delegate(StorableType fruit, int count);
    }
}
