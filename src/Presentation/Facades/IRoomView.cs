using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// A room's view (RoomView): its scene objects and grid, its activation, the expand and unlock
    /// requests it raises and the floor pointer events.
    /// </summary>
    public interface IRoomView
    {
        // Requests
        event TransitionToRoomCheckRequest transitionToRoomCheckRequest;
        event RoomUnlockRequest roomUnlockRequest;
        event PrepareToExpandRequest prepareToExpandRequest;
        event StartExpandRequest startExpandRequest;
        event DeactivateRoomRequest deactivateRoomRequest;
        event ActivateRoomRequest activateRoomRequest;

        // Events
        event FloorPointerClickEvent floorPointerClickEvent;
        event FloorPointerDownEvent floorPointerDownEvent;
        event FloorPointerUpEvent floorPointerUpEvent;
        event OnCannotExpandEvent onCannotExpand;
        event RoomActivatedEvent onRoomActivatedEvent;
        event RoomDeactivatedEvent onRoomDeactivatedEvent;

        /// <summary>
        /// False until the view has built itself.
        /// </summary>
        bool IsReady { get; }

        bool IsActivated { get; }

        RoomConductor RoomConductor { get; }

        /// <summary>
        /// The set-up name of the room; null without a conductor.
        /// </summary>
        string RoomName { get; }

        GameObject ViewObject { get; }

        GameObject RoomObject { get; }

        DisplayMode ActorsDisplayMode { get; }

        Vector3 HomeFocusPosition { get; }

        IRoomActivator Activator { get; }

        IFloorBuilder FloorPainter { get; }

        IOuterWallsBuilder WallsBuilder { get; }

        void Init(RoomsPresenterBase roomsPresenter);

        void SetNewSize(int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate);

        void SetExpandAvailableState(ExpandAvailabilityState state, ITimedProcess timedProcess);

        void StartExpand();

        /// <summary>
        /// Whether an expand can start now (for a block-grid room, on that block).
        /// </summary>
        bool CheckForExpandStart(bool canExpandX, bool canExpandY, int blockIndex);

        void ExpandEnded();

        void TransitionToUnlockedRoom();

        void StartTransitionToRoom();

        void StartTransitionToRoom(Action<bool> onComplete);

        void ShowLockedView(string message);

        int GetRoomZonesCount(string zoneNamePrefix);

        bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position);

        bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position, out Quaternion rotation);

        EquipmentPlacement FindFreeSpaceForEquipment(IEquipmentActor actor, FindPlacementOptions placementOptions);

        /// <summary>
        /// The floor tile under a world point; InvalidPosition for rooms without tiles.
        /// </summary>
        RoomCoordinates GetFloorCoordinates(Vector3 worldPoint);

        /// <summary>
        /// The block of a floor tile; -1 when there is none.
        /// </summary>
        int GetBlockIndex(RoomCoordinates coords);
    }
}
