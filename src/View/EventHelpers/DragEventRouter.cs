/*
 * Re-publishes EventSystem drag callbacks on this object as a UnityEvent that other code
 * subscribes to through dragHandler. The event is created on the first read of dragHandler, so
 * until something reads it, OnDrag finds no event and does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.EventHelpers
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/Event Helpers/Drag event Router")]
    public class DragEventRouter : MonoBehaviour, IDragHandler
    {
        public class PointerEventDataEvent : UnityEvent<PointerEventData>
        {
        }

        private PointerEventDataEvent _dragHandler;
        public UnityEvent<PointerEventData> dragHandler
        {
            get
            {
                if (_dragHandler == null)
                {
                    _dragHandler = new PointerEventDataEvent();
                }
                return _dragHandler;
            }
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            _dragHandler?.Invoke(eventData);
        }
    }
}
