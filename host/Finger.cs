using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyGym.Host
{
    /// <summary>
    /// A player's finger on the screen, sent as Unity's touch input module sends it: while it is
    /// down the input reports one touch; the press goes to the object the event system's
    /// raycasters find under it (or the nearest parent that handles it), a move to that object as a
    /// drag with what is under the finger now, the lift as a pointer up and, when it did not move,
    /// a click.
    /// </summary>
    public sealed class Finger
    {
        private PointerEventData data;
        private GameObject pressed;
        private bool moved;

        public void Press(Vector2 position)
        {
            Engine.SetTouchCount(1);
            data = new PointerEventData(EventSystem.current) { position = position };
            data.pointerPressRaycast = data.pointerCurrentRaycast = Raycast(position);
            pressed = data.pointerPressRaycast.gameObject;
            moved = false;
            Send<IPointerDownHandler>(pressed, handler => handler.OnPointerDown(data));
        }

        public void MoveTo(Vector2 position)
        {
            data.position = position;
            data.pointerCurrentRaycast = Raycast(position);
            data.hovered = new List<GameObject>();
            if (data.pointerCurrentRaycast.gameObject != null) data.hovered.Add(data.pointerCurrentRaycast.gameObject);
            moved = true;
            Send<IDragHandler>(pressed, handler => handler.OnDrag(data));
        }

        public void Release()
        {
            Engine.SetTouchCount(0);
            Send<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(data));
            if (!moved) Send<IPointerClickHandler>(pressed, handler => handler.OnPointerClick(data));
        }

        private static RaycastResult Raycast(Vector2 position)
        {
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = position }, results);
            return results.Count > 0 ? results[0] : default(RaycastResult);
        }

        private void Send<T>(GameObject target, System.Action<T> call) where T : IEventSystemHandler
        {
            for (var node = target != null ? target.transform : null; node != null; node = node.parent)
            {
                if (ExecuteEvents.Execute<T>(node.gameObject, data, (handler, _) => call(handler))) return;
            }
        }
    }
}
