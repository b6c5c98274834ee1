/*
 * Keeps the scene's room views in a dictionary by name and connects them to the room logic. Awake
 * builds the dictionary from the views listed under the "_Rooms" object. Start and OnDestroy
 * attach and detach the view handlers, and Subscribe and Unsubscribe do the same for the logic
 * handlers. Room views ask for activation or deactivation, and those requests go to the logic. The
 * logic's activated and deactivated events then set _activeRoomName and switch the matching view's
 * Activator. Floor pointer events and per-room activation events are passed on unchanged to this
 * presenter's own subscribers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades.Interfaces.Club;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.Rooms;
using System.Linq;
using GalraLio.MyGym.View.Data;
using GalraLio.MyGym.View.PrefabResources;

namespace GalraLio.MyGym.Presentation.Facades
{
    public abstract class RoomsPresenterBase : BasePresenter<IPresentationClub, IRoomManager>, IPresentationClub
    {
        /// <summary>
        /// Name looked up with GameObject.Find in InitRooms, so the scene needs a root object with
        /// exactly this name.
        /// </summary>
        public static readonly string roomsRootObjectName = "_Rooms";
        
        [Inject] public StyleUpdated StyleUpdated { get; set; }

        #region Events

        public event FloorPointerClickEvent onFloorPointerClick;
        public event FloorPointerDownEvent onFloorPointerDown;
        public event FloorPointerUpEvent onFloorPointerUp;

        public event RoomResizedEvent onRoomResizedEvent;
        public event RoomDeactivatedEvent onRoomDeactivatedEvent;
        public event RoomActivatedEvent onRoomActivatedEvent;

        #endregion

        #region Variables

        public GameObject wallFloorTexturesPrefab;

        /// <summary>
        /// Keyed by the setup data name when a room has a RoomConductor, otherwise by the
        /// GameObject name; lookups by RoomType use RoomType.ToString(), so those keys have to
        /// match the enum names.
        /// </summary>
        protected Dictionary<string, IRoomView> rooms;
        /// <summary>
        /// Empty string means no room is active; it is set only by the logic's activated and
        /// deactivated handlers, not by view requests.
        /// </summary>
        protected string _activeRoomName = string.Empty;
        /// <summary>
        /// Rooms whose views have asked to be active, in request order, so the last entry is the
        /// most recent request; OnDeactivateRoomRequest falls back to that entry.
        /// </summary>
        protected List<RoomType> activeRoomCandidates = new List<RoomType>(8);
        #endregion

        #region Properties

        IDictionary<string, IRoomView> IClubInteractionProvider.rooms
        {
            get { return rooms; }
        }

        IRoomView IClubInteractionProvider.activeRoom
        {
            // Resolves the view by name on each access; returns null while no room is active.
            get { return _activeRoomName != string.Empty ? GetRoom(_activeRoomName) : null; }
        }

        string IClubInteractionProvider.activeRoomName
        {
            get { return _activeRoomName; }
        }

        public IEnumerable<IRoomSetupDataInfo> RoomsSetupDataInfo
        {
            get
            {
                // Rooms without a RoomConductor have no setup data, so they are left out.
                return rooms.Values.Where(room => room.RoomConductor != null)
                    .Select(room => room.RoomConductor.RoomSetupDataInfo);
            }
        }
        #endregion

        #region Methods

        public override void Subscribe(IRoomManager logic)
        {
            base.Subscribe(logic);

            // Relies on the rooms dictionary that Awake filled.
            foreach (var room in rooms.Values)
            {
                if (room.RoomConductor != null)
                {
                    // Conducted rooms start switched off; only the logic's activated event turns
                    // them on.
                    room.Activator.SetActiveState(false);                    
                }

                // The lambdas read this presenter's event at raise time, so subscribers added
                // later still get room events.
                room.onRoomActivatedEvent += roomName => { if (onRoomActivatedEvent != null) onRoomActivatedEvent(roomName); };
                room.onRoomDeactivatedEvent += roomName => { if (onRoomDeactivatedEvent != null) onRoomDeactivatedEvent(roomName); };
            }

            logic.onRoomActivatedEvent += OnRoomActivatedEvent;
            logic.onRoomDeactivatedEvent += OnRoomDeactivatedEvent;
            

        }

        public override void Unsubscribe(IRoomManager logic)
        {
            base.Unsubscribe(logic);
            logic.onRoomActivatedEvent -= OnRoomActivatedEvent;
            logic.onRoomDeactivatedEvent -= OnRoomDeactivatedEvent;
            // Clears the logic reference, so calls that use logic, such as AllowRoomsActivation,
            // need a fresh Subscribe first.
            this.logic = null;

        }

        protected override void Awake()
        {
            base.Awake();

            // InitRooms returns null when the root object or its array is missing or the array is
            // empty.
            IRoomView[] roomMonoBehaviors = InitRooms();
            rooms = new Dictionary<string, IRoomView>(roomMonoBehaviors.Length);
            foreach (var roomView in roomMonoBehaviors)
            {
                var roomName = roomView.RoomConductor != null ? roomView.RoomConductor.RoomSetupDataInfo.name : roomView.RoomObject.name;
                // Dictionary.Add throws an ArgumentException if two views resolve to the same
                // name.
                rooms.Add(roomName, roomView);
            }
        }

        protected override void Start()
        {
            base.Start();

            equipmentInteractionProvider.onEquipmentDestroyed += OnEquipmentDestroyed;
            foreach (var roomView in rooms.Values)
            {
                roomView.deactivateRoomRequest += OnDeactivateRoomRequest;
                roomView.activateRoomRequest += OnActivateRoomRequest;
                roomView.floorPointerClickEvent += OnFloorPointerClick;
                roomView.floorPointerDownEvent += OnFloorPointerDown;
                roomView.floorPointerUpEvent += OnFloorPointerUp;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            equipmentInteractionProvider.onEquipmentDestroyed -= OnEquipmentDestroyed;
            foreach (var roomView in rooms.Values)
            {
                roomView.deactivateRoomRequest -= OnDeactivateRoomRequest;
                roomView.activateRoomRequest -= OnActivateRoomRequest;
                roomView.floorPointerClickEvent -= OnFloorPointerClick;
                roomView.floorPointerDownEvent -= OnFloorPointerDown;
                roomView.floorPointerUpEvent -= OnFloorPointerUp;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// An unknown room name is ignored, and no resize event is raised for it.
        /// </summary>
        public void SetSize(string roomName, int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate)
        {
            IRoomView roomView;
            if (rooms.TryGetValue(roomName, out roomView))
            {
                roomView.SetNewSize(expandLevel, newSize, unlockedBlocks, animate);
                if (onRoomResizedEvent != null)
                   onRoomResizedEvent(roomName, newSize);
            }
        }

        /// <summary>
        /// Returns -1 for an unknown room, so callers can tell it apart from a room with zero
        /// zones.
        /// </summary>
        public int GetRoomZonesCount(string roomName, string zoneNamePrefix)
        {
            IRoomView roomView;
            if (rooms.TryGetValue(roomName, out roomView))
            {
                return roomView.GetRoomZonesCount(zoneNamePrefix);
            }
            return -1;
        }

        public IRoomView GetRoom(RoomType type)
        {
            IRoomView room;
            rooms.TryGetValue(type.ToString(),out room);
            return room;
        }

        public virtual void ShowGymUnlockMessage(
            string title,
            string message,
            RoomType roomname,
            GalraLio.MyGym.Logic.Common.SkipLogic.ISkippable skippable)
        {
        }

        public virtual void ShowGymUnlockMessage(string title, string message, RoomType roomName, Cost cost)
        {
        }

        public IRoomView GetRoom(string roomName)
        {
            IRoomView roomView;
            rooms.TryGetValue(roomName, out roomView);
            return roomView;
        }

        /// <summary>
        /// Matches on setup data roomType instead of the dictionary key, so it finds only rooms
        /// that have a conductor.
        /// </summary>
        public IRoomView GetRoomOfType(RoomType roomType)
        {
            return rooms.Values.Where(room => room.RoomConductor != null && room.RoomConductor.RoomSetupDataInfo.roomType == roomType).FirstOrDefault();
        }

        /// <summary>
        /// For an unknown room the callback runs at once with false; otherwise the room view
        /// decides when to call it.
        /// </summary>
        public bool TransitionToRoomRequest(string roomName, System.Action<bool> onComplete = null)
        {
            IRoomView roomView;
            if (rooms.TryGetValue(roomName, out roomView))
            {
                roomView.StartTransitionToRoom(onComplete);
                return true;
            }
            if (onComplete != null)
                onComplete(false);

            return false;
        }

        public void AllowRoomsActivation(bool allow)
        {
            logic.AllowRoomsActivation(allow);
        }

        public void UpdateStyle()
        {
            StyleUpdated.Dispatch();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Does not compare the deactivated room with _activeRoomName: it clears the name whenever
        /// some room is active and the deactivated room exists.
        /// </summary>
        protected virtual void OnRoomDeactivatedEvent(RoomType roomName)
        {
            IRoomView roomView;
            if (_activeRoomName != string.Empty && rooms.TryGetValue(roomName.ToString(), out roomView))
            {
                _activeRoomName = string.Empty;
                roomView.Activator.SetActiveState(false);
            }
        }

        protected virtual void OnRoomActivatedEvent(RoomType roomName)
        {
            // Only a warning; the previous room's Activator is left as it is, and the new room
            // becomes active anyway.
            if ((_activeRoomName != string.Empty) && (_activeRoomName != roomName.ToString()))
            {
                Debug.LogWarningFormat("Trying to activate room while another room is still active (old room: {0}, new room: {1})!",
                                       _activeRoomName, roomName);
            }

            IRoomView roomView;
            if (rooms.TryGetValue(roomName.ToString(), out roomView))
            {
                _activeRoomName = roomName.ToString();
                roomView.Activator.SetActiveState(true);
            }
        }

        /// <summary>
        /// Entries stay null for array objects that have no IRoomView component.
        /// </summary>
        protected static IRoomView[] InitRooms()
        {
            IRoomView[] rooms = null;
            var roomsRootObject = GameObject.Find(roomsRootObjectName);
            if (roomsRootObject != null)
            {
                var gameObjectArray = roomsRootObject.GetComponent<GameObjectsArray>();
                if (gameObjectArray != null && gameObjectArray.array.Length > 0)
                {
                    rooms = new IRoomView[gameObjectArray.array.Length];
                    for (int i = 0; i < gameObjectArray.array.Length; i++)
                    {
                        var view = gameObjectArray.array[i].GetComponent<IRoomView>();
                        rooms[i] = view;
                    }
                }
            }
            return rooms;
        }

        #endregion

        #region Events Handlers

        private void OnActivateRoomRequest(RoomType type)
        {
            var roomName = type.ToString();
            if (activeRoomCandidates.Contains(type))
            {
                if (activeRoomCandidates.Count > 1)
                {
                    // Moves the requested type to the end of the list, so it becomes the fallback;
                    // for example, [Gym, Pool, Spa] with Gym requested puts Gym last.
                    activeRoomCandidates.Sort((x, y) => x != type ? y != type ? 0 : -1 : 1);
                }
            }
            else
            {
                activeRoomCandidates.Add(type);
            }

            // Asks the logic only when this room is not already active, but the candidate list is
            // updated either way.
            if (_activeRoomName != roomName)
            {
                logic.ActivateRoom(type);
            }
        }

        private void OnDeactivateRoomRequest(RoomType roomName)
        {
            if (activeRoomCandidates.Contains(roomName))
            {
                activeRoomCandidates.Remove(roomName);
            }
            
            // Only the active room triggers a logic deactivation; other rooms are just dropped
            // from the candidates.
            if (_activeRoomName == roomName.ToString())
            {
                logic.DeactivateRoomRequest(roomName);
            }

            if (activeRoomCandidates.Count > 0)
            {
                // Hands activation to the most recent remaining request, e.g. leaving Spa with
                // [Gym, Pool] left activates Pool.
                logic.ActivateRoom(activeRoomCandidates[activeRoomCandidates.Count - 1]);
            }
        }

        private void OnFloorPointerClick(PointerEventData pointerEventData, string roomName)
        {
            if (onFloorPointerClick != null)
                onFloorPointerClick(pointerEventData, roomName);
        }

        private void OnFloorPointerDown(PointerEventData pointerEventData, string roomName)
        {
            if (onFloorPointerDown != null)
                onFloorPointerDown(pointerEventData, roomName);
        }

        private void OnFloorPointerUp(PointerEventData pointerEventData, string roomName)
        {
            if (onFloorPointerUp != null)
                onFloorPointerUp(pointerEventData, roomName);
        }

        /// <summary>
        /// A removed piece of equipment can change how the room looks, so the style signal is sent
        /// again.
        /// </summary>
        private void OnEquipmentDestroyed(int equipmentId)
        {
            UpdateStyle();
        }

        #endregion
    }
}
