using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Logic.Rooms
{
    /// <summary>
    /// Instance events of the room manager for a room that becomes usable or stops being usable.
    /// The static events of the same names are in Logic.Rooms.Events.
    /// </summary>
    public delegate void RoomActivatedEvent(RoomType roomName);

    public delegate void RoomDeactivatedEvent(RoomType roomName);
}
