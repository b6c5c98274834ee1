using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Presentation.Facades;

namespace GalraLio.MyGym.Presentation.Providers
{
    /// <summary>
    /// What other presenters and views use of the rooms presenter: the room views by name, the
    /// active room, floor taps and moving to a room.
    /// </summary>
    public interface IClubInteractionProvider
    {
        event FloorPointerClickEvent onFloorPointerClick;

        event RoomActivatedEvent onRoomActivatedEvent;

        event RoomDeactivatedEvent onRoomDeactivatedEvent;

        IDictionary<string, IRoomView> rooms { get; }

        /// <summary>
        /// Null when no room is active.
        /// </summary>
        IRoomView activeRoom { get; }

        /// <summary>
        /// Empty when no room is active.
        /// </summary>
        string activeRoomName { get; }

        IRoomView GetRoom(string roomName);

        IRoomView GetRoomOfType(RoomType roomType);

        /// <summary>
        /// Moves the camera to the room; false (and onComplete(false)) for an unknown room.
        /// </summary>
        bool TransitionToRoomRequest(string roomName, Action<bool> onComplete = null);

        void AllowRoomsActivation(bool allow);
    }
}
