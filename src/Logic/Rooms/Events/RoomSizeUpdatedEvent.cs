/*
 * Declares static room events as StaticEvent subclasses, and each nested Delegate fixes the
 * handler signature to match the generic argument types. Size updates carry the Room, deactivation
 * carries a RoomType, and activation carries a room name string. Wall and floor set events carry a
 * room name plus an index.
 */
using System;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Logic.Rooms.Events
{
    public class RoomSizeUpdatedEvent : StaticEvent<RoomSizeUpdatedEvent.Delegate, Room>
    {
        public delegate void Delegate(Room room);
    }
    
    public class RoomDeactivatedEvent : StaticEvent<RoomDeactivatedEvent.Delegate, RoomType>
    {
        public delegate void Delegate(RoomType roomName);
    }

    public class RoomActivatedEvent : StaticEvent<RoomActivatedEvent.Delegate, string>
    {
        public delegate void Delegate(string roomName);
    }

    public class WallSetEvent : StaticEvent<WallSetEvent.Delegate, string, int>
    {
        public delegate void Delegate(string roomName, int idx);
    }

    public class FloorSetEvent : StaticEvent<FloorSetEvent.Delegate, string, int>
    {
        public delegate void Delegate(string roomName, int idx);
    }
}
