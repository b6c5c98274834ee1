/*
 * Declares an object that reacts to a tap and carries a priority for it.
 */
using GalraLio.MyGym.Logic.Serialization;

namespace Galralio.FairyChef.Views.UI
{
    public interface ITappable
    {
        Priority TapPriority { get; }
        bool OnTap();
    }
}
