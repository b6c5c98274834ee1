using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Raised by the rooms presenter after a room view took a new size.
    /// </summary>
    public delegate void RoomResizedEvent(string roomName, RoomCoordinates newSize);
}
