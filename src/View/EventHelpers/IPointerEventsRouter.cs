using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.EventHelpers
{
    /// <summary>
    /// Passes the pointer events of an object (a room floor, for one) on to listeners.
    /// </summary>
    public interface IPointerEventsRouter
    {
        GameObject gameObject { get; }

        event System.Action<PointerEventData> onPointerClick;

        event System.Action<PointerEventData> onPointerDown;

        event System.Action<PointerEventData> onPointerUp;
    }
}
