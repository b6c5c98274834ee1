/*
 * Keeps every room in a dictionary keyed by room name, builds the rooms from the presenter's setup
 * data and from saved room data, tracks the one active room, and raises activation, deactivation,
 * expand and unlock events. Loading runs through the persistence hooks: OnPreLoad creates the
 * empty dictionary, Deserialize prepares each saved room, and OnLoaded or OnLoadSkipped adds any
 * room that had no saved data before activating the Club room. OnPostLoad passes elapsed time to
 * each room and then runs the Club activation again. Lookups that find nothing return a NullRoom,
 * -1 or 0 instead of null. Queue limits combine the view's queue-zone count with quest or juice
 * bar capacity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Rooms.Events;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Presentation.Facades.Interfaces.Club;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.Presentation.Facades.Interfaces;

namespace GalraLio.MyGym.Logic.Rooms.Facade
{
    public abstract class LogicRoomManagerBase : LogicComponent<IPresentationClub, IRoomManager>, IRoomManager, IPersistent<RoomsSaveModel>
    {
        #region Constants

        protected static readonly int initialRoomDataCapacity = 8;
        /// <summary>
        /// Prefix passed to the presenter when counting a room's queue zones in
        /// GetRoomCurrentQueueMaxPlaces.
        /// </summary>
        protected static readonly string queueZoneNamePrefix = "queue_";

        #endregion //Constants

        #region Events

        public event RoomDeactivatedEvent onRoomDeactivatedEvent;
        public event RoomActivatedEvent onRoomActivatedEvent;
        public event RoomsExpandAvailabilityUpdatedEvent onRoomsExpandAvailabilityUpdatedEvent;

        public event Action<RoomType> OnRoomUnlockComplete;

        #endregion //Events

        #region Injections

        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public LogicJuiceBar LogicJuiceBar { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; } = null;
        [Inject] public IResourcesProvider ResourcesProvider { get; set; }

        #endregion //Dependencies Injections

        #region ILogicComponent interface properties

        public Priority LoadPriority => Priority.Simple;

        #endregion

        #region Public Interface Properties

        public Room ActiveRoom => _activeRoom;
        public RoomCapacity RoomCapacity { get; private set; }
        /// <summary>
        /// Created from balance data on first access and cached, so later reads return the same
        /// instance.
        /// </summary>
        public ISkipSettings UnlockOrExpandSkipSettings => cachedUnlockOrExpandSkipSettings
                                                                ?? (cachedUnlockOrExpandSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Rooms.unlockOrExpandSkipSettings));

        #endregion

        #region Protected Fields

        /// <summary>
        /// When false, TryActivateRoom and TryDeactivateRoom both refuse, so the active room stays
        /// as it is.
        /// </summary>
        protected bool allowRoomsActivation = true;
        protected Room _activeRoom = null;

        #endregion //Protected Fields

        #region Private Fields

        private ISkipSettings cachedUnlockOrExpandSkipSettings;

        #endregion //Private Fields

        #region Protected Properties

        /// <summary>
        /// Null until OnPreLoad runs. Keys are setup-data names, and Dictionary.Add throws if the
        /// same name is prepared twice.
        /// </summary>
        protected Dictionary<string, Room> Rooms { get; private set; }

        #endregion

        #region Constructors

        protected LogicRoomManagerBase()
        {
        }

        #endregion

        protected override void PreStart()
        {
            base.PreStart();

            // Deserialize builds and injects RoomCapacity again after the saved rooms are
            // prepared.
            RoomCapacity = new RoomCapacity(this);
            Binder.injector.Inject(RoomCapacity, false);
        }

        #region Public Interface Methods

        public Room Get<T>() where T : Room
        {
            // Returns the first room of type T in dictionary order, or a new NullRoom when none
            // matches, so callers never receive null.
            return Rooms.Values.FirstOrDefault(logic => logic is T) ?? new NullRoom();
        }

        public Room Get(RoomType type)
        {
            return Rooms.Values.FirstOrDefault(logic => logic.Type == type) ?? new NullRoom();
        }

        public IRoomView GetView(RoomType type)
        {
            return presenter.GetRoom(type);
        }

        public IEnumerable<Room> AllRooms
        {
            get
            {
                return Rooms.Values;
            }
        }

        public string GetRoomNameOfType(RoomType roomType)
        {
            if (Rooms != null)
            {
                // Before OnPreLoad the dictionary is null, so the name comes from the presenter's
                // setup data instead. Both branches return null when no room has the type.
                return Rooms.Where((pair) => pair.Value.Type == roomType).Select((pair) => pair.Key).FirstOrDefault();
            }

            return presenter.RoomsSetupDataInfo.Where((rsdi) => rsdi.roomType == roomType).Select((rsdi) => rsdi.name).FirstOrDefault();
        }

        public void TryTransitTo(RoomType roomName)
        {
            // An unknown type resolves to a NullRoom, so its Name is what gets sent to the
            // presenter.
            presenter.TransitionToRoomRequest(Get(roomName).Name, null);
        }


        public void DeactivateRoomRequest(RoomType roomName)
        {
            // Only the currently active room can be deactivated; a request naming any other type,
            // or arriving when nothing is active, is ignored.
            if (_activeRoom == null || roomName != _activeRoom.Type)
                return;

            TryDeactivateRoom(roomName);
        }

        public void ActivateRoom(RoomType type)
        {
            Room activatedRoom = Get(type);

            // On success TryActivateRoom has already sent the previous room's deactivation events,
            // so listeners hear the deactivation before this activation.
            if (TryActivateRoom(activatedRoom))
            {
                StaticEvent<Events.RoomActivatedEvent.Delegate, string>.Send(activatedRoom.Name);
                onRoomActivatedEvent?.Invoke(activatedRoom.Type);
            }
        }

        public void AllowRoomsActivation(bool allow)
        {
            allowRoomsActivation = allow;
        }

        public int GetRoomZonesCount(string roomName, string zoneNamePrefix)
        {
            if (Rooms.ContainsKey(roomName))
            {
                return presenter.GetRoomZonesCount(roomName, zoneNamePrefix);
            }

            // -1 tells an unknown room apart from a known room that has zero matching zones.
            return -1;
        }

        public virtual bool GetPersonQueueCandidateZoneName(Person person, int queueIndex, out string queueZoneName, out bool run)
        {
            // The base manager offers no queue zones: the name is null and the result is false.
            queueZoneName = null;
            run = false;
            return false;
        }

        public virtual int GetNumberOfPersonsInQueue(string roomName)
        {
            return !Rooms.TryGetValue(roomName, out var room) ? 0 : room.NumberOfPersonsInQueue;
        }

        public virtual int GetRoomCurrentQueueMaxPlaces(string roomName, bool autoFillLimit = true)
        {
            return !Rooms.TryGetValue(roomName, out var room) ? 0 : GetRoomCurrentQueueMaxPlaces(room.SetupData, autoFillLimit);
        }

        public virtual int GetQueueIndex(Person person)
        {
            return !Rooms.TryGetValue(person.roomName, out var room) ? -1 : room.GetQueueIndex(person);
        }

        protected virtual void RoomsPostInit()
        {
            _activeRoom = null;
            ActivateRoom(RoomType.Club);
        }

        #endregion

        protected void SendOnRoomsExpandAvailabilityUpdatedEvent()
        {
            onRoomsExpandAvailabilityUpdatedEvent?.Invoke();
        }

        protected void SendOnRoomUnlockCompleteEvent(RoomType type)
        {
            OnRoomUnlockComplete?.Invoke(type);
        }

        protected int GetRoomCurrentQueueMaxPlaces(IRoomSetupDataInfo rsdi, bool autoFillLimit)
        {
            switch (rsdi.roomType)
            {
                case RoomType.Club:
                {
                    int queueZoneCount = GetRoomZonesCount(rsdi.name, queueZoneNamePrefix);
                    // Takes the smallest of the zone count, the visitor quest count and, if
                    // autoFillLimit is set, the auto-fill limit. Example: 5 zones, 4 quests and a
                    // limit of 3 give 3, or 4 with autoFillLimit false. A room with no queue zones
                    // gives 0.
                    return queueZoneCount > 0 ? Math.Max(0, Math.Min(autoFillLimit ? rsdi.autoFillUpQueueLimit : int.MaxValue, Math.Min(queueZoneCount, (LogicQuests.visitorQuests.Quests.Count)))) : 0;
                }
                case RoomType.JuiceBar:
                {
                    int queueZoneCount = GetRoomZonesCount(rsdi.name, queueZoneNamePrefix);
                    // Same rule as Club, with the juice bar's maximum client count in place of the
                    // quest count.
                    return queueZoneCount > 0 ? Math.Max(0, Math.Min(autoFillLimit ? rsdi.autoFillUpQueueLimit : int.MaxValue, Math.Min(queueZoneCount, LogicJuiceBar.GetMaxClientsCount()))) : 0;
                }
            }

            // Room types other than Club and JuiceBar have no queue.
            return 0;
        }

        /// <summary>
        /// Because the method is async void, the room is in Rooms as soon as the call returns, but
        /// the size update and the expand event only happen after Prepare finishes. Callers do not
        /// wait for that.
        /// </summary>
        async void PrepareRooom(RoomType type, RoomData data)
        {
            IRoomSetupDataInfo rsdi = presenter.RoomsSetupDataInfo.First(info => info.roomType == type);
            Room room = Room.Create(rsdi, data);
            Binder.injector.Inject(room, false);
            Rooms.Add(rsdi.name, room);

            // BlockGrid rooms are always stored at their maximum cell size, whatever size was
            // saved.
            if (data != null && rsdi.roomExpandMode == RoomExpandMode.BlockGrid && data.currentSize != rsdi.maxSizeInCells)
            {
                data.currentSize = rsdi.maxSizeInCells;
            }

            await room.Prepare();

            // Runs after Prepare, so the view receives the room's expand level, size and blocks as
            // they are once preparation is done.
            presenter.SetSize(rsdi.name, room.ExpandLevel, room.CurrentSize, room.Blocks, false);
            SendOnRoomsExpandAvailabilityUpdatedEvent();
        }

        protected virtual void BindRoomsData()
        {
            IRoomSetupDataInfo[] rsdis = presenter.RoomsSetupDataInfo.ToArray();
            // The first setup entry is taken as the active room while binding.
            string activatedRoom = rsdis[0].name;

            foreach (IRoomSetupDataInfo rsdi in rsdis)
            {
                // Only rooms not already created from saved data are prepared here, and they start
                // with null data.
                if (Rooms.Keys.All(name => !name.Equals(rsdi.name)))
                {
                    PrepareRooom(rsdi.roomType, null);
                }

                if (activatedRoom == rsdi.name)
                {
                    // RoomsPostInit, which every caller runs next, clears this again and activates
                    // the Club room.
                    _activeRoom = Rooms[rsdi.name];
                }
            }
        }

        public override void OnGameStarted(bool isInitialSave)
        {
            // Passersby only start spawning when the game is not starting from the initial save.
            if (isInitialSave == false)
            {
                StartPasserbySpawn();
            }
        }

        #region Queue manipulations

        public virtual void StartQueuesFilling()
        {
        }



        #endregion

        #region OTHER_PLACE

        [SerializeField] protected float passerbySpawnCheckRate = 5.0f;
        [SerializeField] protected float passerbySpawnWarmupCheckRate = 0.5f;

        void StartPasserbySpawn()
        {
            if (DebugHacks.disablePasserbys) return;

            string cityRoomName = GetRoomNameOfType(RoomType.City);
            // Without a City room in the setup data there is nowhere to spawn, so nothing starts.
            if (cityRoomName == null) return;

            if (Rooms.TryGetValue(cityRoomName, out Room room))
            {
                room.StartPasserbySpawn(passerbySpawnCheckRate, passerbySpawnWarmupCheckRate);
            }
        }

        #endregion

        #region IPersistent interface methods

        bool IPersistent<RoomsSaveModel>.Deserialize(RoomsSaveModel save)
        {
            // Saved data is keyed by room type. The setup entry for each type supplies the
            // dictionary name.
            foreach (KeyValuePair<RoomType, RoomData> pair in save.Rooms)
            {
                PrepareRooom(pair.Key, pair.Value);
            }

            RoomCapacity = new RoomCapacity(this);
            Binder.injector.Inject(RoomCapacity, false);

            return true;
        }

        RoomsSaveModel IPersistent<RoomsSaveModel>.Serialize()
        {
            RoomsSaveModel save = new RoomsSaveModel();
            // ToDictionary throws if two rooms share a type, so each type must appear only once.
            save.Rooms = Rooms.Values.ToDictionary(room => room.Type, room => room.Serialize());

            return save;
        }

        void IPersistent.InitDefaultData()
        {
        }

        void IPersistent.OnPreLoad()
        {
            // A fresh dictionary on every load, so rooms from an earlier load are dropped before
            // Deserialize fills it.
            Rooms = new Dictionary<string, Room>();
        }

        async void IPersistent.OnLoaded(bool success)
        {
            // Fills in rooms that had no saved data, then makes the Club room active.
            BindRoomsData();
            RoomsPostInit();
        }

        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            // Each room catches up on the time passed since the save before activation runs again.
            foreach (Room room in Rooms.Values)
            {
                room.OnPostLoad(timePassedSinceSave, loadTimeUTC);
            }

            // Clears the active room and activates Club again, which fires the activation events a
            // second time after loading.
            RoomsPostInit();

            presenter.UpdateStyle();
        }

        async void IPersistent.OnLoadSkipped()
        {
            // With no save loaded, every room is created from setup data with null room data.
            BindRoomsData();
            RoomsPostInit();
            presenter.UpdateStyle();
        }

        #endregion

        #region Utility methods

        bool TryActivateRoom(Room room)
        {
            // The checks run in order: missing room, already active, activation disabled, and
            // expand level of zero or below. Any one of them refuses the change without raising
            // events.
            if (room == null)
                return false;

            if (_activeRoom == room)
                return false;

            if (!allowRoomsActivation)
                return false;

            if (room.ExpandLevel <= 0)
                return false;

            Room deactivatedRoom = _activeRoom;
            // The new room is stored before the events go out, so listeners that read ActiveRoom
            // already see it.
            _activeRoom = room;

            if (deactivatedRoom != null)
            {
                StaticEvent<Events.RoomDeactivatedEvent.Delegate, RoomType>.Send(deactivatedRoom.Type);
                onRoomDeactivatedEvent?.Invoke(deactivatedRoom.Type);
            }

            return true;
        }

        bool TryDeactivateRoom(RoomType roomType)
        {
            if (!allowRoomsActivation)
                return false;

            // The type is not checked here; DeactivateRoomRequest makes sure it matches the active
            // room before calling.
            _activeRoom = null;

            StaticEvent<Events.RoomDeactivatedEvent.Delegate, RoomType>.Send(roomType);
            onRoomDeactivatedEvent?.Invoke(roomType);

            return true;
        }
        #endregion //Utility methods
    }

    public class LogicRoomManagerDemo : LogicRoomManagerBase
    {
        public LogicRoomManagerDemo()
        {
        }
    }

}
