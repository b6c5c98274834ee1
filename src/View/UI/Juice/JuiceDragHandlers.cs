using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.UI.Juice
{
    /// <summary>
    /// Lets the player drag a juice picture (a recipe or an order). The object being dragged and
    /// the index of its recipe are kept statically while the drag lasts, for the drop target and
    /// the juice window to read; the object goes back where it was when the drag ends.
    /// </summary>
    public class JuiceDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static GameObject itemBeingDragged;
        public static int itemDraggedIndex = -1;

        public Action OnDragBeginCallback;
        public Action OnDragEndCallback;

        private Vector3 startPosition;

        public void OnBeginDrag(PointerEventData eventData)
        {
            itemBeingDragged = gameObject;
            startPosition = transform.position;
            OnDragBeginCallback?.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            transform.position = startPosition;
            OnDragEndCallback?.Invoke();
        }
    }

    /// <summary>
    /// Where a dragged juice can be dropped; while on, a drop calls OnDropCallback.
    /// </summary>
    public class JuiceDropHandler : MonoBehaviour, IDropHandler
    {
        public bool isOn = true;

        public Action OnDropCallback;

        public void OnDrop(PointerEventData eventData)
        {
            if (isOn && JuiceDragHandler.itemBeingDragged != null)
                OnDropCallback?.Invoke();
        }
    }
}
