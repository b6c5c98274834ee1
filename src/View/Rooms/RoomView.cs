/*
 * Binds one room's scene objects to the presenter layer through request delegates and outgoing
 * events. Start and each SetNewSize rescan the room's children: AutoHider components and the
 * pointer routers tagged as floor. The rescan also creates the overhead expand icons, which are
 * anchored to iconAttachment. Room activation flips the activated flag, scene toggles and
 * auto-hiders, and raises the activation events; floor pointer input is forwarded only while
 * activated. The expand flow is a small state machine in expandAvailabilityState that picks which
 * overhead icon shows and what a click does. Spatial queries are passed on to the RoomConductor
 * found among the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.Actions;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.EventHelpers;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// Subclasses provide grid-specific behaviour; the base versions of the floor, block and
    /// painting members only log an error and return a sentinel.
    /// </summary>
    [RequireComponent(typeof (RoomConductor))]
    public abstract class RoomView : strange.extensions.mediation.impl.View, IRoomView, IActivateDeactiavateWatchable
    {
        /// <summary>
        /// Tags compared against child objects; only pointer routers whose object carries
        /// roomFloorTag get the floor click, down and up handlers.
        /// </summary>
        public static readonly string roomFloorTag = "RoomFloor";
        public static readonly string roomRoofTag = "RoomRoof";
        public static readonly string roomWallTag = "RoomWall";
        protected static readonly string iconAttachmentObjectName = "icon_attachment";

        /// <summary>
        /// When true, actors in an inactive room use DisplayMode.Hidden instead of
        /// DisplayMode.Baked; see ActorsDisplayMode.
        /// </summary>
        [SerializeField]
        protected bool hideActorsWhenInactive;

        /// <summary>
        /// Each entry is shown or hidden on every SetActiveState, according to the room state and
        /// its invert flag.
        /// </summary>
        [SerializeField, ReorderableList]
        protected ToggleInfo[] activeRoomToggles;

        [Header("Expand/unlock Overhead UI")] [SerializeField]
        protected SingleActionIcon.Holder expandOverheadIcon;

        /// <summary>
        /// Indexed by expandLevel, clamped into range, so levels past the end reuse the last
        /// sprite.
        /// </summary>
        [Header("Expand icons for each expand level.")]
        [ReorderableList]
        [SerializeField]
        public Sprite[] expandAvailableIcons;

        [SerializeField]
        protected Sprite expandCompleteIcon;

        [SerializeField]
        protected TimerIcon.Holder expandPendingOverheadIcon;

        /// <summary>
        /// Anchor for both overhead icons; if unset, Start creates neither icon, and every icon
        /// update is then skipped by its instance null check.
        /// </summary>
        [SerializeField]
        protected Transform iconAttachment;

        [SerializeField]
        protected FeatureLockedWindow LockedWindow;

        private RoomConductor roomConductor_;  // lazily initialized in RoomConductor property
        /// <summary>
        /// Filled by FindAllObjects and enabled or disabled to match activated in UpdateAutoHiders.
        /// </summary>
        private AutoHider[] autoHiders;

        /// <summary>
        /// Set only in SetActiveState; it gates floor pointer forwarding and drives
        /// ActorsDisplayMode and the auto-hiders.
        /// </summary>
        private bool activated;
        
        protected GUIRoot gui
        {
            get { return GetGUI(); }
        }
        
        private GUIRoot gui_;

        // Requests
        public event TransitionToRoomCheckRequest transitionToRoomCheckRequest;
        /// <summary>
        /// Request delegates are optional; each caller checks for a subscriber first and does
        /// nothing, or returns false, when there is none.
        /// </summary>
        public event RoomUnlockRequest roomUnlockRequest;
        public event PrepareToExpandRequest prepareToExpandRequest;
        public event StartExpandRequest startExpandRequest;
        public event DeactivateRoomRequest deactivateRoomRequest;
        public event ActivateRoomRequest activateRoomRequest;

        // Events
        public event FloorPointerClickEvent floorPointerClickEvent;
        public event FloorPointerDownEvent floorPointerDownEvent;
        public event FloorPointerUpEvent floorPointerUpEvent;
        public event OnCannotExpandEvent onCannotExpand;

        // Used to detect any collision trigger - Player or Bot.
        private int activeRoomTriggersCount;

        /// <summary>
        /// Reset to None by SetNewSize, changed by SetExpandAvailableState and by the pending
        /// timer's completion, and read by StartExpand to choose the click action.
        /// </summary>
        protected ExpandAvailabilityState expandAvailabilityState;

        /// <summary>
        /// The base view is always ready; subclasses may override this while they are still
        /// building.
        /// </summary>
        public virtual bool IsReady
        {
            get
            {
                return true;
            }
        }

        public int expandLevel { get; protected set; }

        public RoomsPresenterBase RoomsPresenter { get; protected set; }

        public bool IsActivated
        {
            get { return activated; }
        }

        /// <summary>
        /// Searches children, including inactive ones, on first use and caches the hit; a null
        /// result is not cached, so the search repeats next time. The this == null test uses
        /// Unity's overloaded equality, so a destroyed view yields null instead of throwing.
        /// </summary>
        public RoomConductor RoomConductor
        {
            get
            {
                if (roomConductor_ == null)
                {
                    roomConductor_ = (this == null || gameObject == null) ? null : gameObject.GetComponentInChildren<RoomConductor>(true);
                }

                return roomConductor_;
            }
        }

        public string RoomName
        {
            get { return RoomConductor != null ? RoomConductor.RoomSetupDataInfo.name : null; }
        }

        public GameObject ViewObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// Falls back in order: the conductor's roomObject, then the conductor's own GameObject,
        /// then this view's GameObject while it is not destroyed, else null.
        /// </summary>
        public GameObject RoomObject
        {
            get
            {
                var roomConductor = RoomConductor;
                if (roomConductor != null)
                {
                    return roomConductor.roomObject != null ? roomConductor.roomObject : roomConductor.gameObject;
                }

                return this ? gameObject : null; // If we haven't been destroyed
            }
        }
        
        /// <summary>
        /// Activated rooms always get Passive; an inactive room gets Hidden if
        /// hideActorsWhenInactive is set, otherwise Baked.
        /// </summary>
        public DisplayMode ActorsDisplayMode
        {
            get { return IsActivated ? DisplayMode.Passive : (hideActorsWhenInactive ? DisplayMode.Hidden : DisplayMode.Baked); }
        }

        /// <summary>
        /// Converts the room size from room coordinates to world units and adds half of it to the
        /// room object's position, giving the room's centre as the camera target.
        /// </summary>
        public virtual Vector3 HomeFocusPosition
        {
            get
            {
                Vector3 halfSize = roomConductor_.coordsMapper.ConvertPositionFromRoomCooordinates(roomConductor_.RoomSize);
                return roomConductor_.roomObject.transform.position + (halfSize * 0.5f);
            }
        }

        /// <summary>
        /// Injected before the PostConstruct Init runs; that method depends on it being set.
        /// </summary>
        [Inject]
        public RoomActivator MyActivator { get; set; }

        public IRoomActivator Activator
        {
            get { return MyActivator; }
        }

        public event RoomDeactivatedEvent onRoomDeactivatedEvent;
        public event RoomActivatedEvent onRoomActivatedEvent;


        public virtual void Init(RoomsPresenterBase roomsPresenterPresenter)
        {
            RoomsPresenter = roomsPresenterPresenter;
        }


        /// <summary>
        /// Applies the new size to the conductor, then rescans children so auto-hiders and floor
        /// routers added by the resize are picked up. Both overhead icons are hidden and the state
        /// drops to None, so the next SetExpandAvailableState call with a non-None state is not
        /// skipped as an unchanged state.
        /// </summary>
        public virtual void SetNewSize(int expandLevel, RoomCoordinates newSize, List<RoomBlock> unlockedBlocks, bool animate)
        {
            if (RoomConductor != null)
            {
                RoomConductor.SetCurrentSize(newSize);
            }

            FindAllObjects();

            this.expandLevel = expandLevel;

            if (expandOverheadIcon != null && expandOverheadIcon.instance != null)
            {
                expandOverheadIcon.icon.gameObject.SetActive(false);
            }

            if (expandPendingOverheadIcon != null && expandPendingOverheadIcon.instance != null)
            {
                expandPendingOverheadIcon.icon.gameObject.SetActive(false);
            }

            expandAvailabilityState = ExpandAvailabilityState.None;
            Debug.Log($"expand set to {expandAvailabilityState}");
        }


        /// <summary>
        /// The click action for the expand icon. Available asks the presenter to start expanding
        /// with block index -1, while Pending and Complete move the camera to the room instead;
        /// None does nothing.
        /// </summary>
        public virtual void StartExpand()
        {
            switch (expandAvailabilityState)
            {
                case ExpandAvailabilityState.ExpandAvailable:
                {
                    RequestStartExpand(-1);
                }
                break;

                case ExpandAvailabilityState.ExpandPending:
                {
                    StartTransitionToRoom();
                }
                break;

                case ExpandAvailabilityState.ExpandComplete:
                {
                    StartTransitionToRoom();
                }
                break;
            }
        }


        /// <summary>
        /// The base view never starts an expand from a block; grid rooms override this.
        /// </summary>
        public virtual bool CheckForExpandStart(bool canExpandX, bool canExpandY, int blockIndex)
        {
            return false;
        }

        public virtual void ExpandEnded()
        {
        }


        /// <summary>
        /// The flag is stored first because UpdateAutoHiders reads the field, not the argument. The
        /// activated or deactivated event is then raised with RoomName, which is null when there is
        /// no conductor.
        /// </summary>
        public virtual void SetActiveState(bool state)
        {
            activated = state;
            UpdateActiveRoomToggles(state);
            UpdateAutoHiders();

            if (state)
            {
                if (onRoomActivatedEvent != null)
                {
                    onRoomActivatedEvent(RoomName);
                }
            }
            else
            {
                if (onRoomDeactivatedEvent != null)
                {
                    onRoomDeactivatedEvent(RoomName);
                }
            }
        }


        /// <summary>
        /// Does nothing when the state is unchanged, so a repeat call with a new timedProcess does
        /// not rebind the timer. Each icon is updated only if it has an instance. The expand icon
        /// shows the level sprite when Available and the complete sprite when Complete. The pending
        /// icon shows only when Pending, bound to the timer.
        /// </summary>
        public virtual void SetExpandAvailableState(ExpandAvailabilityState state, ITimedProcess timedProcess)
        {
            if (expandAvailabilityState != state)
            {
                expandAvailabilityState = state;

                if (expandOverheadIcon != null && expandOverheadIcon.instance != null)
                {
                    switch (state)
                    {
                        case ExpandAvailabilityState.None:
                            expandOverheadIcon.icon.gameObject.SetActive(false);
                            break;

                        case ExpandAvailabilityState.ExpandAvailable:
                            if (expandAvailableIcons != null && expandAvailableIcons.Length > 0)
                            {
                                // For example, expandLevel 5 with three sprites selects index 2,
                                // and a negative level selects index 0.
                                expandOverheadIcon.instance.iconSprite =
                                    expandAvailableIcons[Mathf.Clamp(expandLevel, 0, expandAvailableIcons.Length - 1)];
                            }

                            expandOverheadIcon.icon.gameObject.SetActive(true);
                            break;

                        case ExpandAvailabilityState.ExpandPending:
                            expandOverheadIcon.icon.gameObject.SetActive(false);
                            break;

                        case ExpandAvailabilityState.ExpandComplete:
                            expandOverheadIcon.instance.iconSprite = expandCompleteIcon;
                            expandOverheadIcon.icon.gameObject.SetActive(true);
                            break;
                    }
                }

                if (expandPendingOverheadIcon != null && expandPendingOverheadIcon.instance != null)
                {
                    switch (state)
                    {
                        case ExpandAvailabilityState.None:
                            expandPendingOverheadIcon.icon.gameObject.SetActive(false);
                            break;

                        case ExpandAvailabilityState.ExpandAvailable:
                            expandPendingOverheadIcon.icon.gameObject.SetActive(false);
                            break;

                        case ExpandAvailabilityState.ExpandPending:
                            // The timer's completion callback later swaps this icon for the
                            // completed one; clicking the pending icon runs StartExpand, which in
                            // this state moves the camera.
                            expandPendingOverheadIcon.instance.SetData(timedProcess, OnPendingExpandIconTimerComplete);
                            expandPendingOverheadIcon.instance.onClick = StartExpand;
                            expandPendingOverheadIcon.icon.gameObject.SetActive(true);
                            break;

                        case ExpandAvailabilityState.ExpandComplete:
                            expandPendingOverheadIcon.icon.gameObject.SetActive(false);
                            break;
                    }
                }
            }
        }


        public virtual void TransitionToUnlockedRoom()
        {
            StartTransitionToRoom();
        }


        public virtual bool GetZoneCenter(string zoneName, out Vector3 position)
        {
            return RoomConductor.GetZoneCenter(zoneName, out position);
        }

        public virtual bool GetZoneCenterLocal(string zoneName, out Vector3 position)
        {
            return RoomConductor.GetZoneCenterLocal(zoneName, out position);
        }

        public virtual bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position)
        {
            return RoomConductor.GenerateRandomPointInsideZone(zoneName, out position);
        }

        public virtual bool GenerateRandomLocalPointInsideZone(string zoneName, out Vector3 localPosition)
        {
            return RoomConductor.GenerateRandomLocalPointInsideZone(zoneName, out localPosition);
        }

        public virtual bool GenerateRandomPointInsideZone(string zoneName, out Vector3 position, out Quaternion rotation)
        {
            return RoomConductor.GenerateRandomPointInsideZone(zoneName, out position, out rotation);
        }

        public virtual bool GenerateRandomLocalPointInsideZone(string zoneName, out Vector3 localPosition, out Quaternion rotation)
        {
            return RoomConductor.GenerateRandomLocalPointInsideZone(zoneName, out localPosition, out rotation);
        }

        /// <summary>
        /// If no starting search position is given, the room size is used. Wall-mounted actors are
        /// placed by the wall search, with their wall sizes and floor occupancy; all others are
        /// placed by the floor search on size alone.
        /// </summary>
        public virtual EquipmentPlacement FindFreeSpaceForEquipment(IEquipmentActor actor, FindPlacementOptions placementOptions)
        {
            if (!placementOptions.StartingSearchPosition.HasValue)
            {
                placementOptions.StartingSearchPosition = RoomConductor.RoomSize;
            }
            return !actor.wallMounted
                    ? RoomConductor.FindFreeSpace(actor.size, placementOptions)
                    : RoomConductor.FindFreeSpaceOnWall(
                        actor.size, actor.wallSize, actor.wallSizeWithMargin, placementOptions, actor.occupiesFloorSpace);
        }


        /// <summary>
        /// Without an assigned LockedWindow the message is only logged as a warning.
        /// </summary>
        public virtual void ShowLockedView(string message)
        {
            if (LockedWindow != null)
            {
                LockedWindow.Description = message;
                LockedWindow.Show();
            }
            else
            {
                Debug.LogWarningFormat("No 'Locked View' set for RoomView {0}. Message: '{1}'.", gameObject.name, message);
            }
        }


        /// <summary>
        /// Counts conductor zones whose names begin with the prefix, or 0 without a conductor;
        /// reachable only through IRoomView.
        /// </summary>
        int IRoomView.GetRoomZonesCount(string zoneNamePrefix)
        {
            return RoomConductor != null ? RoomConductor.zones.Count(x => x.name.StartsWith(zoneNamePrefix)) : 0;
        }

        /// <summary>
        /// Base rooms have no floor tiles, so this logs an error and returns
        /// RoomCoordinates.InvalidPosition.
        /// </summary>
        public virtual RoomCoordinates GetFloorCoordinates(Vector3 worldPoint)
        {
            Debug.LogError(string.Format("RoomView {0} doesn't support floor tiles", name));
            return RoomCoordinates.InvalidPosition;
        }

        /// <summary>
        /// Returns -1 after logging, because the base view has no block indices.
        /// </summary>
        public virtual int GetBlockIndex(RoomCoordinates coords)
        {
            Debug.LogError(string.Format("RoomView {0} doesn't support block inicies", name));
            return -1;
        }

        public virtual IFloorBuilder FloorPainter
        {
            get
            {
                Debug.LogError(string.Format("RoomView {0} doesn't support floor painting", name));
                return null;
            }
        }

        public virtual IOuterWallsBuilder WallsBuilder
        {
            get
            {
                Debug.LogError(string.Format("RoomView {0} doesn't support walls painting", name));
                return null;
            }
        }

        /// <summary>
        /// Destroyed entries are skipped through Unity's implicit bool conversion.
        /// </summary>
        protected void UpdateAutoHiders()
        {
            if (autoHiders != null && autoHiders.Length > 0)
            {
                foreach (var autoHider in autoHiders)
                {
                    if (autoHider)
                    {
                        autoHider.enabled = activated;
                    }
                }
            }
        }

        /// <summary>
        /// The object becomes active when state differs from invert: state true with invert false
        /// shows it, and state true with invert true hides it.
        /// </summary>
        protected virtual void UpdateActiveRoomToggles(bool state)
        {
            if (activeRoomToggles != null && activeRoomToggles.Length > 0)
            {
                foreach (var toggle in activeRoomToggles)
                {
                    if (toggle.gameObject != null)
                    {
                        toggle.gameObject.SetActive(state ^ toggle.invert);
                    }
                }
            }
        }


        protected void TransitionCameraTo(Vector3 position, Action<bool> onComplete = null)
        {
            CameraController.instance.CenterCameraOn(position, onComplete, false, true);
        }

        /// <summary>
        /// Raised with the room type, the reason and an optional confirm callback; nothing happens
        /// if there is no subscriber.
        /// </summary>
        protected void SendOnCannotExpand(CannotExpandReason reason, Action onConfirm = null)
        {
            if (onCannotExpand != null)
            {
                onCannotExpand(RoomConductor.RoomSetupDataInfo.roomType, reason, onConfirm);
            }
        }

        /// <summary>
        /// The presenter's check decides whether to move the camera. If it refuses, an unlock is
        /// requested at level -1 instead. With no check subscriber, transition stays false and
        /// onComplete receives false without any camera move.
        /// </summary>
        public void StartTransitionToRoom(Action<bool> onComplete)
        {
            var transition = false;
            if (transitionToRoomCheckRequest != null)
            {
                transition = transitionToRoomCheckRequest(RoomConductor.RoomSetupDataInfo.roomType);
                if (!transition && roomUnlockRequest != null)
                {
                    roomUnlockRequest(RoomConductor.RoomSetupDataInfo.roomType, -1);
                }
            }

            if (transition)
            {
                TransitionCameraTo(HomeFocusPosition, onComplete);
            }
            else
            {
                if (onComplete != null)
                {
                    onComplete(false);
                }
            }
        }

        public void StartTransitionToRoom()
        {
            StartTransitionToRoom(null);
        }

        /// <summary>
        /// Returns false when nothing subscribes, so callers cannot tell a missing handler from a
        /// refusal.
        /// </summary>
        public bool SendPrepareToExpandRequest()
        {
            return prepareToExpandRequest != null && prepareToExpandRequest(RoomConductor.RoomSetupDataInfo.roomType);
        }

        public void RequestStartExpand(int blockIndex)
        {
            if (startExpandRequest != null)
            {
                startExpandRequest(RoomConductor.RoomSetupDataInfo.roomType, blockIndex);
            }
        }


        public void RequestUnlock()
        {
            if (roomUnlockRequest != null)
            {
                roomUnlockRequest(RoomConductor.RoomSetupDataInfo.roomType, -1);
            }
        }


        public void RequestUnlock(int desiredExpandLevel)
        {
            if (roomUnlockRequest != null)
            {
                roomUnlockRequest(RoomConductor.RoomSetupDataInfo.roomType, desiredExpandLevel);
            }
        }

        
        /// <summary>
        /// Counts overlapping room triggers. Only the move from 0 to 1 requests activation, so a
        /// second body entering does nothing. For example, player enters (1, activate), bot enters
        /// (2), player leaves (1), bot leaves (0, deactivate).
        /// </summary>
        [UsedImplicitly]
        public void RoomZoneTriggerEnter()
        {
            activeRoomTriggersCount++;
            if (activeRoomTriggersCount == 1 && activateRoomRequest != null)
            {
                activateRoomRequest(RoomConductor.RoomSetupDataInfo.roomType);
            }
        }


        /// <summary>
        /// Only the drop back to 0 requests deactivation; the count relies on each exit pairing
        /// with an earlier enter.
        /// </summary>
        [UsedImplicitly]
        public void RoomZoneTriggerExit()
        {
            activeRoomTriggersCount--;
            if (activeRoomTriggersCount == 0 && deactivateRoomRequest != null)
            {
                deactivateRoomRequest(RoomConductor.RoomSetupDataInfo.roomType);
            }
        }


        protected override void Awake()
        {
            base.Awake();
        }


        /// <summary>
        /// Runs only in play mode. The children are scanned before the icons are built. The expand
        /// icon's click is wired here, while the pending icon's click is set when the state becomes
        /// Pending. Both icons follow iconAttachment through a dynamic position provider.
        /// </summary>
        protected override void Start()
        {
            if (Application.isPlaying)
            {
                base.Start();

                FindAllObjects();

                if (iconAttachment != null)
                {
                    // Create Expand overhead UI icons.
                    if (expandOverheadIcon != null && expandOverheadIcon.prefab != null)
                    {
                        expandOverheadIcon.Instantiate(this, true);
                        expandOverheadIcon.instance.onClick.AddListener(StartExpand);
                        expandOverheadIcon.icon.worldPositionProvider = new DynamicWorldPositionProvider(iconAttachment, true);
                    }
                    else
                    {
                        Debug.LogWarningFormat("{0}: Missing Expand Overhead UI Icon prefab.", GetType().Name);
                    }

                    if (expandPendingOverheadIcon != null && expandPendingOverheadIcon.prefab != null)
                    {
                        expandPendingOverheadIcon.Instantiate(this, true);
                        expandPendingOverheadIcon.icon.worldPositionProvider = new DynamicWorldPositionProvider(iconAttachment, true);
                    }
                    else
                    {
                        Debug.LogWarningFormat("{0}: Missing Expand Pending Overhead UI Icon prefab.", GetType().Name);
                    }
                }
            }
        }


        /// <summary>
        /// Removes the floor handlers added by FindAllObjects from every floor router, including
        /// inactive ones, so the routers do not keep calling into the destroyed view.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            var pointerEventsRouters = GetComponentsInChildren<IPointerEventsRouter>(true);
            if (pointerEventsRouters != null)
            {
                foreach (var router in pointerEventsRouters)
                {
                    if (router != null && router.gameObject.CompareTag(roomFloorTag))
                    {
                        router.onPointerClick -= OnFloorPointerClick;
                        router.onPointerDown -= OnFloorPointerDown;
                        router.onPointerUp -= OnFloorPointerUp;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after injection and hands this view to the injected activator.
        /// </summary>
        [PostConstruct]
        public void Init()
        {
            MyActivator.View = this;
        }
        
        /// <summary>
        /// Finds the object named _GUIRoot once and caches its GUIRoot component; later calls
        /// return the cached value.
        /// </summary>
        private GUIRoot GetGUI()
        {
            if (gui_ != null)
            {
                return gui_;
            }
            
            gui_ = GameObject.Find("_GUIRoot").GetComponent<GUIRoot>();
            return gui_;
        }

        /// <summary>
        /// Called from Start and again from every SetNewSize. Each floor router's handlers are
        /// removed before they are added, so a router holds one subscription however many resizes
        /// happen, and OnDestroy removes it.
        /// </summary>
        private void FindAllObjects()
        {
            // Without the include-inactive flag, disabled AutoHider objects are not collected,
            // while the router search below does include inactive ones.
            autoHiders = transform.GetComponentsInChildren<AutoHider>();

            var pointerEventsRouters = GetComponentsInChildren<IPointerEventsRouter>(true);
            if (pointerEventsRouters != null)
            {
                foreach (var router in pointerEventsRouters)
                {
                    if (router.gameObject.CompareTag(roomFloorTag))
                    {
                        router.onPointerClick -= OnFloorPointerClick;
                        router.onPointerDown -= OnFloorPointerDown;
                        router.onPointerUp -= OnFloorPointerUp;
                        router.onPointerClick += OnFloorPointerClick;
                        router.onPointerDown += OnFloorPointerDown;
                        router.onPointerUp += OnFloorPointerUp;
                    }
                }
            }
        }

        /// <summary>
        /// Floor input is forwarded only while the room is activated, together with the room's
        /// setup name.
        /// </summary>
        private void OnFloorPointerClick(PointerEventData pointerEventData)
        {
            if (activated && floorPointerClickEvent != null)
            {
                floorPointerClickEvent(pointerEventData, RoomConductor.RoomSetupDataInfo.name);
            }
        }

        private void OnFloorPointerDown(PointerEventData pointerEventData)
        {
            if (activated && floorPointerDownEvent != null)
            {
                floorPointerDownEvent(pointerEventData, RoomConductor.RoomSetupDataInfo.name);
            }
        }

        private void OnFloorPointerUp(PointerEventData pointerEventData)
        {
            if (activated && floorPointerUpEvent != null)
            {
                floorPointerUpEvent(pointerEventData, RoomConductor.RoomSetupDataInfo.name);
            }
        }

        /// <summary>
        /// Called by the pending icon's timer. It hides the pending icon, then switches to the
        /// completed icon and state only if the expand icon exists; otherwise
        /// expandAvailabilityState stays Pending.
        /// </summary>
        private void OnPendingExpandIconTimerComplete()
        {
            expandPendingOverheadIcon.icon.gameObject.SetActive(false);

            if (expandOverheadIcon != null && expandOverheadIcon.instance != null)
            {
                expandOverheadIcon.instance.iconSprite = expandCompleteIcon;
                expandOverheadIcon.icon.gameObject.SetActive(true);
                expandAvailabilityState = ExpandAvailabilityState.ExpandComplete;
                Debug.Log($"expand set to {expandAvailabilityState}");
            }
        }

        /// <summary>
        /// One entry of activeRoomToggles: the object to switch and whether its visibility is
        /// inverted against the room's active state.
        /// </summary>
        [Serializable]
        public struct ToggleInfo
        {
            public GameObject gameObject;

            [Tooltip("When enabled - hide when active, show when inactive.")]
            public bool invert;
        }
    }
}
