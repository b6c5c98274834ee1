using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when a juice is made at the juice bar; carries the juice.
    /// </summary>
    public class MakeJuice : StaticEvent<MakeJuice.Delegate, StorableType>
    {
        public delegate void Delegate(StorableType juice);
    }
}
