namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Instance events of a room view, passed on by the rooms presenter, with the room's name.
    /// </summary>
    public delegate void RoomActivatedEvent(string roomName);

    public delegate void RoomDeactivatedEvent(string roomName);
}
