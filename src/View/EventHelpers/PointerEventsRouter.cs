using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.EventHelpers
{
    /// <summary>
    /// Component to relay pointer events from the UI Event System to external
    /// listeners.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/Event Helpers/Pointer Events Router")]
    public class PointerEventsRouter : MonoBehaviour,
        IPointerEventsRouter,
        IPointerClickHandler,
        IPointerDownHandler,
        IPointerUpHandler
    {
        /// <summary>
        /// Invoked on click.
        /// </summary>
        public event System.Action<PointerEventData> onPointerClick;

        /// <summary>
        /// Invoked on pointer down.
        /// </summary>
        public event System.Action<PointerEventData> onPointerDown;

        /// <summary>
        /// Invoked on pointer up.
        /// </summary>
        public event System.Action<PointerEventData> onPointerUp;

#region Implemented interfaces.

        /// <summary>
        /// Exposes the component's own GameObject through the interface, so listeners holding only
        /// an IPointerEventsRouter can reach it.
        /// </summary>
        GameObject IPointerEventsRouter.gameObject { get { return gameObject; } }

        /// <summary>
        /// Each handler checks for subscribers first, because invoking an event with no subscribers
        /// throws. With no listeners, the pointer event is simply dropped.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
			if (onPointerClick != null) {
                onPointerClick(eventData);
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null) {
                onPointerDown(eventData);
            }
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null) {
                onPointerUp(eventData);
            }
        }

#endregion Implemented interfaces.
    }
}
