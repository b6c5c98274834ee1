using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.View.Actors
{
    /// <summary>
    /// What every actor of the scene (equipment, character, fruit tree) has: the id of the logic
    /// object it shows, of type T, and the point its overhead UI and hints attach to.
    /// </summary>
    public interface IActor<T>
    {
        T id { get; }

        GameObject gameObject { get; }

        IWorldPositionProvider defaultWorldPositionProvider { get; }
    }
}
