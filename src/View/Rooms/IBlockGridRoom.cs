/*
 * Declares callbacks for room expansion requests and room transition checks.
 */
namespace GalraLio.MyGym.View.Rooms
{
    public delegate void StartExpandRequest(MyGym.Data.Room.RoomType roomName, int blockIndex);

    public delegate bool TransitionToRoomCheckRequest(MyGym.Data.Room.RoomType roomName);
}
