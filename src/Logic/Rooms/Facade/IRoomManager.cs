using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Presentation.Facades.Interfaces.Club;

namespace GalraLio.MyGym.Logic.Rooms.Facade
{
    /// <summary>
    /// Raised (once per frame at most) when what can be unlocked or expanded may have changed.
    /// </summary>
    public delegate void RoomsExpandAvailabilityUpdatedEvent();

    /// <summary>
    /// The rooms of the gym: their logic, which one is active, and the visitor queues in front of
    /// them.
    /// </summary>
    public interface IRoomManager : ILogic<IRoomManager, IPresentationClub>
    {
        event RoomActivatedEvent onRoomActivatedEvent;

        event RoomDeactivatedEvent onRoomDeactivatedEvent;

        event RoomsExpandAvailabilityUpdatedEvent onRoomsExpandAvailabilityUpdatedEvent;

        /// <summary>
        /// Raised with the room type after an unlock or expand completes.
        /// </summary>
        event Action<RoomType> OnRoomUnlockComplete;

        IEnumerable<Room> AllRooms { get; }

        /// <summary>
        /// Null when no room is active.
        /// </summary>
        Room ActiveRoom { get; }

        RoomCapacity RoomCapacity { get; }

        ISkipSettings UnlockOrExpandSkipSettings { get; }

        /// <summary>
        /// A NullRoom when there is no room of that kind.
        /// </summary>
        Room Get<T>() where T : Room;

        Room Get(RoomType type);

        IRoomView GetView(RoomType type);

        /// <summary>
        /// Null when there is no room of that type.
        /// </summary>
        string GetRoomNameOfType(RoomType roomType);

        void TryTransitTo(RoomType roomType);

        void ActivateRoom(RoomType type);

        void DeactivateRoomRequest(RoomType type);

        void AllowRoomsActivation(bool allow);

        bool GetPersonQueueCandidateZoneName(Person person, int queueIndex, out string queueZoneName, out bool run);

        int GetNumberOfPersonsInQueue(string roomName);

        int GetRoomCurrentQueueMaxPlaces(string roomName, bool autoFillLimit = true);

        int GetQueueIndex(Person person);
    }
}
