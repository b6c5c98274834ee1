using UnityEngine.EventSystems;

namespace GalraLio.MyGym
{
    /// <summary>
    /// Pointer events on a room's floor, with the room's name.
    /// </summary>
    public delegate void FloorPointerClickEvent(PointerEventData eventData, string roomName);

    public delegate void FloorPointerDownEvent(PointerEventData eventData, string roomName);

    public delegate void FloorPointerUpEvent(PointerEventData eventData, string roomName);
}
