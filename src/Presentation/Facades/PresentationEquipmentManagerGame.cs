/*
 * Drives the in-game view side of gym equipment: selection, the long-press path into edit mode,
 * dragging and rotating a piece on the room grid, purchase and unlock previews, and per-state
 * overhead icons. Pointer events on actors reach the handlers that SetActorEventHandlers wires. A
 * long press runs PrepareToEditJob, which asks the logic to start editing. SetEditMode then swaps
 * the raycast mask, the drag threshold, the HUD mode and the placement icon, and undoes all of
 * them when called with null. Preview mode sets pendingEquipment before SetEditMode and reports
 * the chosen placement, or null, through a stored callback. Inherited selection events refresh the
 * exercise selector, the skip panel and the upgrade windows.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.CustomAssets.Lists;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Actors.Events;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.OverheadUI.Data;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Game-mode equipment presenter. It keeps the edit and preview state in the fields below and
    /// restores the camera raycaster mask, the EventSystem drag threshold and the actor layers when
    /// editing ends or the object is destroyed.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Equipment Manager Game")]
    public class PresentationEquipmentManagerGame : PresentationEquipmentManagerBase
    {
        /// <summary>
        /// Signal whose one-shot listener ends edit mode when the back button is pressed; the
        /// listener is added each time edit mode is entered from scratch.
        /// </summary>
        [Inject]
        public BackButtonClicked BackButtonClicked { get; set; }

        /// <summary>
        /// Dispatched with the selected actor, unless the selected actor is the one being edited.
        /// </summary>
        [Inject]
        public EquipmentSelected EquipmentSelected { get; set; }

        /// <summary>
        /// Dispatched with the deselected actor, and with null when a new editing candidate takes
        /// over.
        /// </summary>
        [Inject]
        public EquipmentDeselected EquipmentDeselected { get; set; }

        /// <summary>
        /// Loads the avatar sprite shown on the fixed-equipment icon; the call is awaited inside
        /// UpdateOverheadUI.
        /// </summary>
        [Inject]
        public AvatarLoader AvatarLoader { get; set; }

        /// <summary>
        /// Read for the player level, which gates the advertising TV icon and the video-ad reward.
        /// </summary>
        [Inject]
        public ILogicPlayerProfile PlayerProfile{ get; set; }

        [Inject]
        public IResourcesProvider ResourcesProvider { get; set; } 

        /// <summary>
        /// Queried only for the platinum amount shown in the upgrade window.
        /// </summary>
        [Inject]
        public IWallet Wallet{ get; set; }

        [Inject]
        public ITutorialStateProvider TutorialStateProvider { get; set; }

        [Header("Equipment editing")]
        public LayerMask equipmentEditingRaycastMask;
        /// <summary>
        /// Mask set on the pressed raycaster module while a piece is being dragged, so the raycasts
        /// feeding OnPlaceEquipmentDrag hit only these layers.
        /// </summary>
        public LayerMask equipmentMovementRaycastMask;
        /// <summary>
        /// Layers that block movement: a drag step is dropped while the pointer hovers any object
        /// on one of them.
        /// </summary>
        public LayerMask ignoreMovementOverLayers;
        /// <summary>
        /// Name of the layer the dragged piece moves to; it is resolved to an index in Awake, and
        /// an empty name leaves the index at -1.
        /// </summary>
        public string equipmentMovementLayerName;
        /// <summary>
        /// Prefab for the movement marker; a single inactive instance is created in Awake and
        /// exposed through movementMarker.
        /// </summary>
        public EquipmentMovementMarker movementMarkerPrefab;

        [Tooltip("Time to prepare to editing equipment when pressing on it (show grid and spinner), in seconds.")]
        public float startPrepareEditTime = 0.8f;  // will start Prepare mode after some time after pressing on any equipment

        [Tooltip("Time to start editing equipment when pressing on it, in seconds from 'Start Prepare Edit Time'.")]
        public float startEditTime = 0.8f; // will really start Edit mode after total time (startPrepareEditTime + startEditTime) if no any camera movement

        public int editModeDragThreshold = 5; // value of EventSystem.current.pixelDragThreshold

        [Header("Grid settings")]
        public Color gridHiddenColor;
        public Color gridActiveColor;
        public float gridAnimationTime;

        [Header("Upgrades")]
        public GameObjectsList previewPrefabsList;

        [Header("Overhead UI")]
        public OverheadIconInstanceHolderTransform spinningWheelOverheadIcon = new OverheadIconInstanceHolderTransform();
        /// <summary>
        /// One shared placement icon (cancel, confirm, rotate, sell) that moves to whichever actor
        /// is being edited; its listeners are rebound for each new candidate.
        /// </summary>
        public EquipmentPlacementIcon.Holder equipmentPlacementIcon = new EquipmentPlacementIcon.Holder();

        /// <summary>
        /// Stays -1 until Awake resolves equipmentMovementLayerName.
        /// </summary>
        protected int equipmentMovementLayerIdx = -1;
        /// <summary>
        /// Actor being previewed for purchase (id InvalidId, created only for the preview) or for
        /// unlock (an existing actor). While it is set, selection requests are ignored and confirm
        /// or cancel reports to onEquipmentPreviewComplete instead of the logic.
        /// </summary>
        protected IEquipmentActor pendingEquipment;
        /// <summary>
        /// Preview result callback: it gets the placement on a valid confirm and null on cancel or
        /// an invalid placement, and it is cleared before being invoked.
        /// </summary>
        protected Action<EquipmentPlacement?> onEquipmentPreviewComplete;
        /// <summary>
        /// Actor currently in edit mode, or null. SetEditMode assigns it last, after the actor's
        /// handlers and icon have been set up.
        /// </summary>
        protected IEquipmentActor editingEquipment;
        /// <summary>
        /// True from a placement pointer-down to the matching pointer-up; the drag handler moves
        /// the piece only while it is set.
        /// </summary>
        protected bool movingEquipment;
        /// <summary>
        /// Offset from the actor's position to the pressed world point. Subtracting it during the
        /// drag keeps the piece under the finger at the point where it was grabbed.
        /// </summary>
        protected Vector3 editingStartDelta;

        /// <summary>
        /// Camera raycaster mask saved when edit mode is entered from none, and written back on
        /// exit.
        /// </summary>
        protected LayerMask originalRaycasterMask;

        /// <summary>
        /// The value -1 means nothing is saved; a positive value is restored on exit from edit mode
        /// or in OnDestroy.
        /// </summary>
        protected int standardDragThreshold = -1; // preserved EventSystem.current.pixelDragThreshold
        /// <summary>
        /// Layer the dragged piece had before it moved to the movement layer; it is restored on
        /// pointer-up.
        /// </summary>
        protected int editingEquipmentOriginalLayer;

        protected EquipmentMovementMarker movementMarkerInstance;

        /// <summary>
        /// Non-null while PrepareToEditJob runs. It blocks a second preparation and all selection
        /// requests, and CancelEditPreparation stops it.
        /// </summary>
        protected IEnumerator editPreparationCoroutine;

        #region Interface

        public override EquipmentMovementMarker movementMarker{ get{ return movementMarkerInstance; } }

        /// <summary>
        /// Yields InvalidId whenever no actor is being edited.
        /// </summary>
        public override int editingEquipmentId { get { return editingEquipment != null ? editingEquipment.id : EquipmentData.InvalidId; } }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // LayerMask.NameToLayer returns -1 for an unknown name, so an unmatched name also
            // leaves the index at -1.
            if (equipmentMovementLayerName != null && equipmentMovementLayerName != string.Empty)
            {
                equipmentMovementLayerIdx = LayerMask.NameToLayer(equipmentMovementLayerName);
            }

            if (movementMarkerPrefab != null)
            {
                // The marker is created hidden and parented to this presenter without keeping its
                // world position; leaving edit mode parents it back here.
                movementMarkerInstance = Instantiate(movementMarkerPrefab);
                movementMarkerInstance.gameObject.SetActive(false);
                movementMarkerInstance.transform.SetParent(transform, false);
            }

            if (clubInteractionProvider != null)
            {
                // A tap on the bare floor clears the selection.
                clubInteractionProvider.onFloorPointerClick += OnFloorPointerClick;
            }

            // These inherited events drive the HUD: selection shows the skip panel or the exercise
            // selector, and deselection hides them.
            onEquipmentSelected += OnEquipmentSelected_HUDUpdate;
            onEquipmentDeselected += OnEquipmentDeselected_HUDUpdate;
        }

        protected override void Start()
        {
            base.Start();

            // The three exercise buttons map to exercise indexes 0, 1 and 2 for the selected actor
            // and character.
            gui.hud.exerciseSelectorPanel.exercise1SelectHandler += OnExerciseSelectorClick0;
            gui.hud.exerciseSelectorPanel.exercise2SelectHandler += OnExerciseSelectorClick1;
            gui.hud.exerciseSelectorPanel.exercise3SelectHandler += OnExerciseSelectorClick2;
            gui.hud.exerciseSelectorPanel.upgradeButtonHandler += OnExerciseSelectorUpgradeEquipmentClick;
            gui.upgradeEquipment.upgradeButtonHandler += OnUpgradeEquipmentClick;

            // Both HUD panels start hidden; they are shown only from selection and repair events.
            gui.hud.skipPanel.Hide();
            gui.hud.exerciseSelectorPanel.Hide();

            // Camera movement past the threshold and two-finger touches both cancel a pending
            // long-press edit.
            cameraController = Camera.main.GetComponent<CameraController>();
            if (cameraController != null)
            {
                cameraController.OnCameraMoveEvent += OnCameraMove;
                cameraController.onCameraDualTouchEvent += OnCameraDualTouch;
            }

            // Icons are instantiated once here and reused for every actor.
            spinningWheelOverheadIcon.Instantiate(this, true);
            equipmentPlacementIcon.Instantiate(this, true);

            gui.windows.OnWindowOpened_Callback += OnWindowOpened;
            playerProfileInteractionProvider.onLevelUp += OnLevelUp;

            // TV icons are rebuilt when ad availability or the ad-enabled setting changes, because
            // the icon needs an available rewarded video.
            Advertisements.instance.onRewardedVideoAvailable += UpdateOverheadUIForTV;
            Advertisements.instance.UpdateAdverticementEnabled_Callback += UpdateOverheadUIForTV;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Listeners are removed before hiding so the hide does not call back into this object
            // during teardown.
            gui.hud.skipPanel.onHide.RemoveAllListeners(); 
            gui.hud.skipPanel.Hide();


            gui.hud.exerciseSelectorPanel.onHide.RemoveAllListeners();
            gui.hud.exerciseSelectorPanel.Hide();

            // Advertisements.instance and Camera.main may already be gone during scene teardown,
            // so each unsubscription checks for null first.
            if (Advertisements.instance != null)
            {
                Advertisements.instance.onRewardedVideoAvailable -= UpdateOverheadUIForTV;
                Advertisements.instance.UpdateAdverticementEnabled_Callback -= UpdateOverheadUIForTV;
            }

            if (gui.windows != null)
            {
                gui.windows.OnWindowOpened_Callback -= OnWindowOpened;
            }

            if (playerProfileInteractionProvider != null)
            {
                playerProfileInteractionProvider.onLevelUp -= OnLevelUp;
            }

            if (Camera.main != null)
            {
                // The controller is fetched again from the current main camera instead of relying
                // on the reference stored in Start.
                cameraController = Camera.main.GetComponent<CameraController>();
                if (cameraController != null)
                {
                    cameraController.OnCameraMoveEvent -= OnCameraMove;
                    cameraController.onCameraDualTouchEvent -= OnCameraDualTouch;
                }
            }

            onEquipmentSelected -= OnEquipmentSelected_HUDUpdate;
            onEquipmentDeselected -= OnEquipmentDeselected_HUDUpdate;

            if (gui != null)
            {
                if (gui.upgradeEquipment != null)
                {
                    gui.upgradeEquipment.upgradeButtonHandler -= OnUpgradeEquipmentClick;
                }

                if (gui.hud != null)
                {
                    gui.hud.exerciseSelectorPanel.exercise1SelectHandler -= OnExerciseSelectorClick0;
                    gui.hud.exerciseSelectorPanel.exercise2SelectHandler -= OnExerciseSelectorClick1;
                    gui.hud.exerciseSelectorPanel.exercise3SelectHandler -= OnExerciseSelectorClick2;
                    gui.hud.exerciseSelectorPanel.upgradeButtonHandler -= OnExerciseSelectorUpgradeEquipmentClick;
                }
            }

            if (clubInteractionProvider != null)
            {
                clubInteractionProvider.onFloorPointerClick -= OnFloorPointerClick;
            }

            // If the object is destroyed while in edit mode, the saved EventSystem drag threshold
            // is restored so the changed value does not outlive the presenter.
            if (standardDragThreshold > 0 && EventSystem.current != null)
            {
                EventSystem.current.pixelDragThreshold = standardDragThreshold;
                standardDragThreshold = -1;
            }
        }

        #region Public Interface

        /// <summary>
        /// Clears the selected actor before the base destroys it, but only for non-static
        /// equipment; a selected static actor keeps its selection reference.
        /// </summary>
        public override void DestroyEquipmentRequest(int id)
        {
            IEquipmentActor actor;
            if (actors.TryGetValue(id, out actor))
            {
                if (!actor.equipmentInfo.isStatic && actor == selectedActor)
                {
                    selectedActor = null;
                }
            }

            base.DestroyEquipmentRequest(id);
        }

        public override bool EquipmentStartPreviewModeRequest(IEquipmentInfo equipmentInfo, Action<EquipmentPlacement?> onPreviewComplete)
        {
            // InvalidId marks a piece not yet owned: a temporary actor is built from the prefab
            // for the preview. Any other id previews an existing actor, for example one being
            // unlocked.
            if (equipmentInfo.id == EquipmentData.InvalidId)
            {
                GameObject previewPrefab = FindPrefab(equipmentInfo);
                if (previewPrefab != null)
                {
                    GameObject newEquipmentObject = Instantiate(previewPrefab);
                    if (newEquipmentObject != null)
                    {
                        IEquipmentActor equipmentActor = newEquipmentObject.GetComponent<IEquipmentActor>();
                        if (equipmentActor != null)
                        {
                            IRoomView room = clubInteractionProvider.GetRoom(equipmentInfo.roomName.ToString());

                            newEquipmentObject.name = string.Format(nameFormatString, EquipmentData.InvalidId, equipmentInfo.estateType.locNameId.Trim(nameTrimChars));
                                // The temporary actor is initialised with InvalidId, which is the
                                // mark EquipmentEndPreviewModeRequest uses to decide that the
                                // actor must be destroyed.
                                equipmentActor.Init(this, EquipmentData.InvalidId, equipmentInfo, room.RoomConductor, room.ActorsDisplayMode, CreateCachedStaticMeshImpostorForSkinnedEquipment(equipmentActor), null, null, actorSettings);

                            // Looks for free room space with default options. An invalid position
                            // means the room has no place for the piece.
                            EquipmentPlacement placement = room.FindFreeSpaceForEquipment(equipmentActor, FindPlacementOptions.None);
                            if (placement.Position.IsValid)
                            {
                                equipmentActor.SetPlacement(placement);

                                // pendingEquipment must be set before SetEditMode, so the
                                // placement icon opens in PreviewToBuy mode instead of an edit
                                // mode.
                                pendingEquipment = equipmentActor;

                                SetEditMode(equipmentActor, canSellOrStore: false);

                                onEquipmentPreviewComplete = onPreviewComplete;

                                return true;
                            }
                            else
                            {
                                // Without free space the temporary actor is destroyed at once and
                                // the player sees a no-free-space dialog; the caller gets false.
                                equipmentActor.Destroy();
                                gui.confirmWnd.OnCustom(
                                    header: Loc.Get("EquipmentPlacementNoFreeSpaceHeader"),
                                    message: Loc.Get("EquipmentPlacementNoFreeSpaceMessage"),
                                    iconName: null,
                                    immediate: false,
                                    description: null,
                                    priceColor: -1,
                                    sprite: null);

                                return false;
                            }
                        }
                    }
                }
                else
                {
                    Debug.LogWarningFormat("Unsupported equipment type '{0}'.", equipmentInfo.estateType.itemType);
                }
            }
            else
            {
                IEquipmentActor equipmentActor;
                if (actors.TryGetValue(equipmentInfo.id, out equipmentActor))
                {
                    // An existing actor is previewed in place with the same rules, and no new
                    // object is created.
                    pendingEquipment = equipmentActor;
                    SetEditMode(equipmentActor, canSellOrStore: false);
                    onEquipmentPreviewComplete = onPreviewComplete;
                    return true;
                }
                else
                {
                    Debug.LogWarningFormat("Cannot find existing equipment actor to unlock '{0}'.", equipmentInfo.id);
                }
            }

            return false;
        }

        /// <summary>
        /// Leaves edit mode, destroys the preview actor only if it was the temporary one (id
        /// InvalidId), and clears both actor fields and the callback. A call with no pending
        /// preview still clears the callback.
        /// </summary>
        public override void EquipmentEndPreviewModeRequest()
        {
            if (pendingEquipment != null)
            {
                SetEditMode(null);

                if (pendingEquipment.id == EquipmentData.InvalidId)
                {
                    pendingEquipment.Destroy();
                }

                pendingEquipment = editingEquipment = null;
            }

            onEquipmentPreviewComplete = null;
        }

        /// <summary>
        /// Bridge entry point for the logic's edit state. InvalidId, or an id with no actor, leaves
        /// the candidate null, so SetEditMode exits edit mode.
        /// </summary>
        [BridgeBinder.BindBridgeEvent("SetEditModeEvent")]
        private void OnSetEditModeEvent(int id, bool canSellOrStore)
        {
            IEquipmentActor actor = null;

            if (id != EquipmentData.InvalidId)
            {
                actors.TryGetValue(id, out actor);
            }

            SetEditMode(actor, canSellOrStore);
        }

        [BridgeBinder.BindBridgeEvent("EquipmentAssemblyCompleteEvent")]
        private void OnEquipmentAssemblyCompleteEvent(int id, bool skipped)
        {
            IEquipmentActor actor;
            if (actors.TryGetValue(id, out actor))
            {
                // Forwards the completion to every IEquipmentActorEvents component on the actor's
                // GameObject.
                ExecuteEvents.Execute<IEquipmentActorEvents>(actor.gameObject,
                    null,
                    (target, eventData) => { target.OnAssemblyComplete(); });

                // When the wait was skipped, completion is confirmed at once around a deselect and
                // reselect, so selection runs again after the state change; selectable actors
                // only.
                if (skipped)
                {
                    logic.SelectEquipmentRequest(EquipmentData.InvalidId);
                    logic.ConfirmAssemblyCompleteRequest(id);
                    if (actor.selectable)
                    {
                        logic.SelectEquipmentRequest(id);
                    }
                }
            }
        }

        [BridgeBinder.BindBridgeEvent("EquipmentAssemblyCompleteConfirmedEvent")]
        private void OnEquipmentAssemblyCompleteConfirmedEvent(int id)
        { 
            IEquipmentActor actor;
            if (actors.TryGetValue(id, out actor))
            {
                // Lets the actor's components react once the player has acknowledged the assembly.
                ExecuteEvents.Execute<IEquipmentActorEvents>(actor.gameObject,
                    null,
                    (target, eventData) => { target.OnAssemblyCompleteConfirmed(); });
            }
        }

        [BridgeBinder.BindBridgeEvent("EquipmentStartRepairEvent")]
        private void OnEquipmentStartRepairEvent(int id)
        {
            IEquipmentActor actor;
            if (actors.TryGetValue(id, out actor))
            {
                // Opens the skip panel for the repair, with an animated button.
                ShowSkipPanel(actor.equipmentInfo, Loc.Get("idRepair"), animatedButton: true);
            }
        }

        public override void SelectEquipmentRequest(int equipmentId, bool allowDeselectionIfSelected)
        {
            ProcessEquipmentSelectionRequest(equipmentId, allowDeselectionIfSelected);
        }

        /// <summary>
        /// Selection state lives in the logic, so deselection is a request with InvalidId.
        /// </summary>
        public override void DeselectEquipmentRequest()
        {
            logic.SelectEquipmentRequest(EquipmentData.InvalidId);
        }

        public override void DeselectEquipmentIfSelectedRequest(int equipmentId)
        {
            // Deselects only when the given id is the one currently selected; with nothing
            // selected the call does nothing.
            int selectedId = logic.selectedEquipmentId;

            if (selectedId != EquipmentData.InvalidId && selectedId == equipmentId)
            {
                logic.SelectEquipmentRequest(EquipmentData.InvalidId);
            }
        }

        #endregion

        #region Private Interface

        private void OnFloorPointerClick(PointerEventData eventData, string roomName)
        {
            if (logic != null)
            {
                logic.SelectEquipmentRequest(EquipmentData.InvalidId);
            }
        }

        // assembling complete
        private void OnOverheadUIClickConfirmAssembly(int actorId)
        {
            logic.ConfirmAssemblyCompleteRequest(actorId);
        }

        // equipment broken
        private void OnOverheadUIClickBroken(int actorId)
        {
            // A tap on a broken or help-requested icon behaves like tapping the equipment itself
            // and may toggle the selection off.
            ProcessEquipmentSelectionRequest(actorId, true);
        }

        // muscle spasms
        private void OnOverheadUIClickHelpReceived(int actorId)
        {
            logic.ConfirmEquipmentFixing(actorId);
        }

        // locked equipment
        private void OnOverheadUIClickLocked(int actorId)
        {
            logic.UnlockEquipmentRequest(actorId);
        }

        // free bucks
        private void OnOverheadUIClickWatchVideoAd(int actorId)
        {
            TvBox tvBox = DataTables.instance.RewardedVideosPlacements.TvBox;
            // Below TvBox.MinLevel the tap is ignored; UpdateOverheadUI also hides the icon below
            // that level.
            if (PlayerProfile.level < tvBox.MinLevel)
            {
                return;
            }

            Action<bool, Cost> callback = (result, reward) =>
            {
                // The reward granted is TvBox.Reward in bucks; the callback's own reward is only
                // checked for null. The TV icons are rebuilt whatever the result, because ad
                // availability may have changed.
                if (result && reward != null)
                {
                    AdsInteractionProvider.ConfirmAdReward(new Cost(Cost.CostType.BucksOnly, tvBox.Reward));
                }

                UpdateOverheadUIForTV();
            };

            AdsInteractionProvider.ShowRewardedVideo(callback, tvBox.PlacementStr);
        }

        private void OnOverheadIconEditEquipmentCancel(int actorId)
        {
            // With a preview, the callback gets null and the preview is not destroyed here; that
            // is done by EquipmentEndPreviewModeRequest. For normal editing the placement is reset
            // and the logic is asked to stop editing.
            if (editingEquipment != null)
            {
                if (pendingEquipment != null)
                {
                    // The field is cleared before SetEditMode and the invoke, so a callback that
                    // re-enters this class finds no pending callback and cannot run twice.
                    Action<EquipmentPlacement?> callback = onEquipmentPreviewComplete;
                    onEquipmentPreviewComplete = null;
                    SetEditMode(null);
                    callback?.Invoke(null);
                }
                else
                {
                    editingEquipment.ResetPlacement();
                    FinishEditMode();
                }
            }
        }

        private void OnOverheadIconEditEquipmentRotate(int actorId)
        {
            // Wall-mounted pieces do not rotate. Each tap advances the heading by one and
            // re-aligns the current position for the oriented size and the rotated shift.
            if (editingEquipment != null && !editingEquipment.wallMounted)
            {
                int heading = editingEquipment.placement.Heading + 1;
                RoomCoordinates position = editingEquipment.roomConductor.coordsMapper.AlignPositionToRoomCoordinatesRounded(
                    editingEquipment.localPosition, editingEquipment.size.GetOrientedSize(heading),
                    EquipmentPlacement.GetShiftRotated(editingEquipment.shift, heading));

                editingEquipment.SetPlacement(new EquipmentPlacement(position, heading));
                // Rotation does not search for free space, so an overlapping result simply
                // disables the confirm button until the placement is valid again.
                equipmentPlacementIcon.instance.confirmActive = editingEquipment.placementState.IsValid;
            }
        }

        private void OnOverheadIconEditEquipmentConfirm(int actorId)
        {
            if (editingEquipment != null)
            {
                if (pendingEquipment != null)
                {
                    Action<EquipmentPlacement?> callback = onEquipmentPreviewComplete;
                    onEquipmentPreviewComplete = null;

                    SetEditMode(null);

                    if (callback != null)
                    {
                        // The preview ends even when the placement is invalid; the callback then
                        // gets null instead of a placement.
                        if (pendingEquipment.placementState.IsValid)
                        {
                            callback(pendingEquipment.placement);
                        }
                        else
                        {
                            callback(null);
                        }
                    }
                }
                else
                {
                    // Normal editing is committed by asking the logic to stop editing with
                    // InvalidId; this method does not call SetEditMode(null) itself.
                    FinishEditMode();
                }
            }
        }

        private void OnOverheadIconEditEquipmentSell(int actorId)
        {
            if (editingEquipment != null)
            {
                // The price comes from the logic's own editing id, not from actorId. A null price
                // means the piece cannot be sold, and the tap does nothing.
                ICurrency sellAmount = logic.GetSellPrice(logic.editingEquipmentId);

                if (sellAmount != null)
                {
                    gui.confirmWnd.OnSellConfirm(
                        sellAmount,
                        Loc.Get("ConfirmSellEquipmentHeader"),
                        Loc.Get("ConfirmSellEquipmentMessage"));
                    gui.confirmWnd.OnConfirm = OnSellConfirm;
                    // Cancelling the sale also ends edit mode, so the piece does not stay selected
                    // for editing behind the closed dialog.
                    gui.confirmWnd.OnCancel = () =>
                    {
                        gui.confirmWnd.Hide();
                        FinishEditMode();
                    };
                }
            }
        }

        private void OnExerciseSelectorClick0()
        {
            if (selectedActor != null)
            {
                logic.UseEquipmentRequest(selectedActor.id, characterInteractionProvider.selectedCharacterId, 0);
            }
        }

        private void OnExerciseSelectorClick1()
        {
            if (selectedActor != null)
            {
                logic.UseEquipmentRequest(selectedActor.id, characterInteractionProvider.selectedCharacterId, 1);
            }
        }

        private void OnExerciseSelectorClick2()
        {
            if (selectedActor != null)
            {
                logic.UseEquipmentRequest(selectedActor.id, characterInteractionProvider.selectedCharacterId, 2);
            }
        }

        private void OnEquipmentClick(int actorId, PointerEventData eventData)
        {
            ProcessEquipmentSelectionRequest(actorId, true);
        }

        private void OnEquipmentPointerDown(int actorId, PointerEventData eventData)
        {
            Debug.Log("equipment pointer down!");

            const int TouchesNumForEditMode = 1;

            // A long-press edit starts only when no preparation is running, nothing is being
            // edited, the logic reports the actor as editable, and exactly one touch is down; a
            // second finger stops it from starting.
            if (editPreparationCoroutine == null && editingEquipment == null &&
                actors.TryGetValue(actorId, out IEquipmentActor actor) &&
                logic.IsEditableEquipment(actor.id) &&
                TouchHelper.GetTouchesCount() == TouchesNumForEditMode)
            {
                editPreparationCoroutine = PrepareToEditJob(actor.id, eventData);
                StartCoroutine(editPreparationCoroutine);
            }
        }

        private void OnEquipmentPointerUp(int actorId, PointerEventData eventData)
        {
            // Releasing before the preparation finishes aborts it, so only a held press leads to
            // editing.
            CancelEditPreparation();
        }

        /// <summary>
        /// This is async void: the method returns at the avatar await, and the icon is completed
        /// later without the caller waiting.
        /// </summary>
        protected override async void UpdateOverheadUI(IEquipmentActor actor)
        {
            IEquipmentInfo eqInfo = actor.equipmentInfo;
            int actorId = actor.id;

            // Outside edit mode the old icon is cleared first, so states with no case below, such
            // as Idle or Locked, end with no icon.
            if (!logic.isInEditMode)
            {
                actor.RemoveOverheadUIIcon();
            }

            // The advertising TV ignores equipment state: it shows the video-ad button only when
            // the level gate passes and a rewarded video is available, and otherwise shows no
            // icon.
            if (eqInfo.estateType.itemType == EstateType.Subtype.AdvertisingTV)
            {
                TvBox tvBox = DataTables.instance.RewardedVideosPlacements.TvBox;
                if (PlayerProfile.level >= tvBox.MinLevel &&
                    AdsInteractionProvider.IsRewardedVideoAvailable(tvBox.PlacementStr))
                {
                    OverheadIconInstanceHolder<SingleActionIcon>
                        videoAdButton =
                            new OverheadIconInstanceHolder<SingleActionIcon>(equipmentOverheadIconPrefab);
                    new OverheadUIDataEquipment {state = OverheadUIDataEquipment.State.VideoAd}.ApplyData(
                        videoAdButton
                            .instance);
                    videoAdButton.instance.onClick.AddListener(() => { OnOverheadUIClickWatchVideoAd(actorId); });
                    actor.SetOverheadUIIcon(videoAdButton, true);
                }
                else
                {
                    actor.RemoveOverheadUIIcon();
                }

                return;
            }

            EquipmentState state = eqInfo.state;

            switch (state)
            {
                case EquipmentState.Locked:
                    break;

                case EquipmentState.AssemblyComplete:
                    OverheadIconInstanceHolder<SingleActionIcon> assemblyInstance =
                        new OverheadIconInstanceHolder<SingleActionIcon>(equipmentOverheadIconPrefab);
                    OverheadUIDataEquipment assemblyData = new OverheadUIDataEquipment
                        {state = OverheadUIDataEquipment.State.Complete};
                    assemblyData.ApplyData(assemblyInstance.instance);
                    assemblyInstance.instance.onClick.AddListener(() => { OnOverheadUIClickConfirmAssembly(actorId); });
                    actor.SetOverheadUIIcon(assemblyInstance, true);
                    break;

                case EquipmentState.Broken:
                    OverheadIconInstanceHolder<SingleActionIcon> brokenInstance =
                        new OverheadIconInstanceHolder<SingleActionIcon>(equipmentOverheadIconPrefab);
                    OverheadUIDataEquipment
                        brokenData = new OverheadUIDataEquipment {state = OverheadUIDataEquipment.State.Broken};
                    brokenData.ApplyData(brokenInstance.instance);
                    brokenInstance.instance.onClick.AddListener(() => { OnOverheadUIClickBroken(actorId); });
                    actor.SetOverheadUIIcon(brokenInstance, true);
                    break;

                case EquipmentState.BrokenHelpRequested:
                    OverheadIconInstanceHolder<SingleActionIcon> muscleSpasmsInstance =
                        new OverheadIconInstanceHolder<SingleActionIcon>(equipmentOverheadIconPrefab);
                    OverheadUIDataEquipment muscleSpasmsData = new OverheadUIDataEquipment
                    {
                        state = OverheadUIDataEquipment.State.HelpRequested
                    };
                    muscleSpasmsData.ApplyData(muscleSpasmsInstance.instance);
                    // Help-requested equipment uses the same tap handler as broken equipment, so a
                    // tap selects it.
                    muscleSpasmsInstance.instance.onClick.AddListener(() => { OnOverheadUIClickBroken(actorId); });
                    actor.SetOverheadUIIcon(muscleSpasmsInstance, true);
                    break;

                case EquipmentState.BrokenHelpReceived:
                    OverheadIconInstanceHolder<FixedEquipIcon> fixedEquipIcon =
                        new OverheadIconInstanceHolder<FixedEquipIcon>(fixedEquipIconPrefab);
                    actor.SetOverheadUIIcon(fixedEquipIcon, true);
                    fixedEquipIcon.instance.OnClick.AddListener(() => { OnOverheadUIClickHelpReceived(actorId); });

                    EquipmentFixedMessage latestFixedMessage = actor.equipmentInfo.LatestFixedMessage;

                    // Without a fixed message the icon stays up without an avatar.
                    if (latestFixedMessage == null)
                    {
                        return;
                    }

                    Sprite avatar =
                        await AvatarLoader.GetAvatarAsync(latestFixedMessage.SocialNetworkType,
                            latestFixedMessage.SocialId);
                    // Casting to MonoBehaviour makes the check use Unity's destroyed-object
                    // comparison, so an actor or icon destroyed during the await is left alone.
                    if ((actor as MonoBehaviour) != null && fixedEquipIcon.instance != null)
                    {
                        fixedEquipIcon.instance.Avatar = avatar;
                    }

                    break;
            }
        }

        protected override void SetActorEventHandlers(IEquipmentActor actor, bool editingMode, bool allowPlacing)
        {
            // All four events are cleared first, so repeated calls replace handlers instead of
            // stacking them.
            actor.pointerDownEvent.RemoveAllListeners();
            actor.pointerUpEvent.RemoveAllListeners();
            actor.pointerClickEvent.RemoveAllListeners();
            actor.dragEvent.RemoveAllListeners();

            if (editingMode)
            {
                // Only the edited, editable piece gets the drag handlers, and it gets no click
                // handler, so tapping it does not change the selection. Other pieces keep the
                // press-to-edit and click-to-select handlers even during edit mode.
                if (allowPlacing)
                {
                    actor.pointerDownEvent.AddListener(OnPlaceEquipmentPointerDown);
                    actor.pointerUpEvent.AddListener(OnPlaceEquipmentPointerUp);
                    actor.dragEvent.AddListener(OnPlaceEquipmentDrag);
                }
                else
                {
                    actor.pointerDownEvent.AddListener(OnEquipmentPointerDown);
                    actor.pointerUpEvent.AddListener(OnEquipmentPointerUp);
                    actor.pointerClickEvent.AddListener(OnEquipmentClick);
                }
            }
            else
            {
                actor.pointerDownEvent.AddListener(OnEquipmentPointerDown);
                actor.pointerUpEvent.AddListener(OnEquipmentPointerUp);
                actor.pointerClickEvent.AddListener(OnEquipmentClick);
            }
        }

        private bool IgnoreMovementOverObject(GameObject o)
        {
            // The shift binds tighter than &, so this tests the object's layer bit in the mask.
            // For example, layer 8 gives 256, which is non-zero only if bit 8 is set in
            // ignoreMovementOverLayers.
            return (1 << o.layer & ignoreMovementOverLayers.value) != 0;
        }

        private void ProcessEquipmentSelectionRequest(int equipmentActorId, bool allowDeselectIfSelected = true)
        {
            // Selection is ignored while a PopUp window is on top.
            if (gui.windows.GetCurrentType() is PopUp)
            {
                return;
            }

            // Selection is blocked during a preview and during a long-press preparation, so the
            // press that starts an edit does not also select the piece.
            if (pendingEquipment != null || editPreparationCoroutine != null || logic == null)
            {
                return;
            }

            // A second tap on the selected piece deselects it only when allowed. With deselection
            // not allowed, a tap on the selected piece does nothing.
            if (selectedActor != null && equipmentActorId == selectedActor.id && allowDeselectIfSelected)
            {
                logic.SelectEquipmentRequest(EquipmentData.InvalidId);
            }
            else if (selectedActor == null || equipmentActorId != selectedActor.id)
            {
                if (actors.TryGetValue(equipmentActorId, out IEquipmentActor actor))
                {
                    // Busy equipment is not selected. Instead a non-interactive busy icon appears
                    // next to any existing icon and hides itself after 1 s.
                    if (actor.equipmentInfo.state == EquipmentState.WorkPending)
                    {
                        OverheadIconInstanceHolder<SingleActionIcon>
                            singleActionIcon = new OverheadIconInstanceHolder<SingleActionIcon>(
                                equipmentOverheadIconPrefab, autoHideExisting: false);
                        var singleActionIconData = new OverheadUIDataEquipment
                            {state = OverheadUIDataEquipment.State.Busy};
                        singleActionIconData.ApplyData(singleActionIcon.instance);
                        singleActionIcon.instance.interactable = false;
                        singleActionIcon.icon.autoHideDelay = 1f;
                        actor.SetOverheadUIIcon(singleActionIcon, removeExisting: true);
                    }
                    else if (actor.selectable)
                    {
                        logic.SelectEquipmentRequest(equipmentActorId);
                    }
                }
            }
        }

        private IEnumerator PrepareToEditJob(int editCandidateId, PointerEventData eventData)
        {
            Debug.Log("preapre to edit job");

            // Stage one: after startPrepareEditTime the candidate is checked again, since the
            // logic state may have changed during the wait.
            yield return new WaitForSeconds(startPrepareEditTime);
            {
                if (editCandidateId != EquipmentData.InvalidId && logic.canEditEquip && actors.TryGetValue(editCandidateId, out IEquipmentActor actor) && logic.IsEditableEquipment(actor.id))
                {
                    IRoomView room = clubInteractionProvider.activeRoom;

                    if (room != null)
                    {
                        room.RoomConductor.AnimateGrid(
                            gridHiddenColor, gridActiveColor, gridAnimationTime);

                        spinningWheelOverheadIcon.icon.worldPositionProvider = new FixedWorldPositionProvider(actor.position, allowUpdate: true);

                        spinningWheelOverheadIcon.icon.gameObject.SetActive(true);
                        // The second stage works from editCandidateId only, so no actor reference
                        // is held over the next wait.
                        actor = null;

                        yield return new WaitForSeconds(startEditTime);
                        // If the logic accepts the edit, dragging starts at once with the original
                        // press data. This only takes effect if editingEquipment has been set by
                        // the time the request returns.
                        if (logic.EditEquipmentRequest(editCandidateId))
                        {
                            OnPlaceEquipmentPointerDown(editCandidateId, eventData);
                        }
                    }
                }
            }

            // Reached on success, on failed checks and when no room is active; it hides the
            // spinner and frees the slot for the next long press.
            spinningWheelOverheadIcon.icon.gameObject.SetActive(false);
            editPreparationCoroutine = null;
        }

        private void CancelEditPreparation()
        {
            if (editPreparationCoroutine != null)
            {
                // Stopping the coroutine skips its own cleanup, so the spinner and the field are
                // reset here. The grid fades back only if it became active.
                StopCoroutine(editPreparationCoroutine);
                editPreparationCoroutine = null;
                spinningWheelOverheadIcon.icon.gameObject.SetActive(false);

                IRoomView room = clubInteractionProvider.activeRoom;

                if (room != null && room.RoomConductor.GridActive)
                {
                    room.RoomConductor.AnimateGrid(room.RoomConductor.GridColor, gridHiddenColor, gridAnimationTime);
                }
            }
        }

        private void UpdateOverheadUIForTV()
        {
            // Walks every actor and rebuilds the icon only on advertising TVs, because their icon
            // depends on level and ad availability.
            foreach (IEquipmentActor actor in actors.Values)
            {
                if (actor.equipmentInfo.estateType.itemType == EstateType.Subtype.AdvertisingTV)
                {
                    UpdateOverheadUI(actor);
                }
            }
        }

        private void OnRewardedVideoAvailable()
        {
            UpdateOverheadUIForTV();
        }

        private void OnSellConfirm()
        {
            logic.SellEditedEquipment();
        }

        private void OnPlaceEquipmentPointerDown(int actorId, PointerEventData eventData)
        {
            Debug.Log("OnPlaceEquipmentPointerDown");

            if (!movingEquipment && editingEquipment != null)
            {
                // The drag starts only from a valid press raycast. The pressed physics raycaster
                // is limited to the movement mask so later raycasts hit the floor and not other
                // pieces.
                if (eventData.pointerPressRaycast.isValid)
                {
                    if (eventData.pointerPressRaycast.module is PhysicsRaycaster)
                    {
                        (eventData.pointerPressRaycast.module as PhysicsRaycaster).eventMask = equipmentMovementRaycastMask;
                    }

                    // The piece moves to the movement layer for the drag, and its previous layer
                    // is stored for restoring on pointer-up.
                    if (editingEquipmentOriginalLayer >= 0)
                    {
                        editingEquipmentOriginalLayer = editingEquipment.layer;
                        editingEquipment.layer = equipmentMovementLayerIdx;
                    }

                    movingEquipment = true;
                    // The placement icon follows the piece during the drag but stays hidden until
                    // release.
                    equipmentPlacementIcon.icon.worldPositionProvider.allowUpdate = true;
                    equipmentPlacementIcon.icon.gameObject.SetActive(false);
                    editingEquipment.useDragThreshold = true;

                    editingStartDelta = eventData.pointerPressRaycast.worldPosition - editingEquipment.position;
                    // Tells the camera controller a piece is being dragged.
                    SetDragEquipmentMode(true);
                }
            }
        }

        private void OnPlaceEquipmentPointerUp(int actorId, PointerEventData eventData)
        {
            if (movingEquipment && editingEquipment != null)
            {
                // The mask set at pointer-down is replaced with the editing mask.
                if (eventData.pointerPressRaycast.module is PhysicsRaycaster)
                {
                    (eventData.pointerPressRaycast.module as PhysicsRaycaster).eventMask = equipmentEditingRaycastMask;
                }

                if (editingEquipmentOriginalLayer >= 0)
                {
                    editingEquipment.layer = editingEquipmentOriginalLayer;
                }

                movingEquipment = false;
                // The icon is shown again at the drop point and stops following the piece.
                equipmentPlacementIcon.icon.gameObject.SetActive(true);
                equipmentPlacementIcon.icon.worldPositionProvider.allowUpdate = false;
                SetDragEquipmentMode(false);
            }
        }

        private void OnPlaceEquipmentDrag(int actorId, PointerEventData eventData)
        {
            if (movingEquipment && editingEquipment != null)
            {
                if (eventData.pointerCurrentRaycast.isValid)
                {
                    // Any hovered object on an ignored layer drops this drag step, and the piece
                    // stays where it is.
                    if (eventData.hovered != null && 
                        !eventData.hovered.Any((o) => IgnoreMovementOverObject(o)))
                    {
                        float cellSize = editingEquipment.roomConductor.coordsMapper.cellSize;
                        Vector3 currentPosition = editingEquipment.localPosition;

                        // The target is the pointer's world point relative to the room origin,
                        // minus the grab offset, and it is compared with the actor's local
                        // position.
                        Vector3 deltaPosition = eventData.pointerCurrentRaycast.worldPosition - editingEquipment.roomConductor.roomObject.transform.position - editingStartDelta;

                        // The piece moves only after the pointer is a full cell away in x or z.
                        // For example, with a cell size of 1 and the piece at x = 2, a target x of
                        // 2.6 keeps it still and 3.05 moves it.
                        if (Math.Abs(deltaPosition.x - currentPosition.x) >=
                                cellSize + Mathf.Epsilon ||
                            Math.Abs(deltaPosition.z - currentPosition.z) >=
                                cellSize + Mathf.Epsilon)
                        {
                            // Round it to have exact coordinate values "colliding" with other equipment and to "snap" nicely with them
                            RoomCoordinates placementCoordinates =
                                editingEquipment.roomConductor.coordsMapper
                                    .AlignPositionToRoomCoordinatesRounded(
                                        deltaPosition, editingEquipment.orientedSize,
                                        editingEquipment.shiftRotated);

                            IRoomView room = clubInteractionProvider.GetRoom(editingEquipment.equipmentInfo.roomName.ToString());
                            if (room != null)
                            {
                                // The search keeps the current heading and forbids rotating. If no
                                // free spot is found the position is invalid, and the piece stays
                                // at its last valid cell.
                                EquipmentPlacement placement = room.FindFreeSpaceForEquipment(editingEquipment,
                                    new FindPlacementOptions
                                    {
                                        InitialHeading = editingEquipment.placement.Heading,
                                        StartingSearchPosition = placementCoordinates, NoObjectsCollisions = true,
                                        NoRotate = true
                                    });

                                if (placement.Position.IsValid)
                                {
                                    editingEquipment.SetPlacement(placement);
                                    equipmentPlacementIcon.instance.confirmActive =
                                        editingEquipment.placementState.IsValid;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a new candidate, this switches editing to it, setting up global edit state only if
        /// nothing was being edited. With null, it tears down everything. A call with the current
        /// candidate, or null when nothing is edited, does nothing.
        /// </summary>
        private void SetEditMode(IEquipmentActor editingCandidate, bool canSellOrStore = false)
        {
            if (editingCandidate != null)
            {
                if (editingEquipment != editingCandidate)
                {
                    gui.hud.exerciseSelectorPanel.Hide();
                    gui.hud.skipPanel.Hide();
                    // The HUD panels close and a null deselection goes out, because a piece in
                    // edit mode cannot be selected.
                    EquipmentDeselected.Dispatch(null);

                    if (editingEquipment != null)
                    {
                        // The previous piece goes back to the passive edit state that all other
                        // actors have, and the shared placement icon is taken off it before being
                        // handed to the new candidate.
                        editingEquipment.SetEditMode(true, false);

                        if (ReferenceEquals(editingEquipment.overheadUIIcon, equipmentPlacementIcon.icon))
                        {
                            editingEquipment.RemoveOverheadUIIcon();
                        }

                        SetActorEventHandlers(editingEquipment, editingMode: true, allowPlacing: false);
                        editingEquipment = null;
                    }
                    else
                    {
                        // The threshold is saved only when nothing is saved yet, so switching
                        // candidates cannot overwrite the original. For example, with an original
                        // of 10, edit mode sets 5 and exit restores 10 and marks the slot -1.
                        if (standardDragThreshold <= 0 && EventSystem.current != null)
                        {
                            standardDragThreshold = EventSystem.current.pixelDragThreshold;
                            EventSystem.current.pixelDragThreshold = editModeDragThreshold;
                        }

                        // Every other actor enters the passive edit state; the candidate gets the
                        // active state below.
                        foreach (IEquipmentActor actor in actors.Values)
                        {
                            if (editingCandidate != actor)
                            {
                                actor.SetEditMode(true, false);
                            }
                        }

                        PhysicsRaycaster cameraRaycaster = Camera.main.gameObject.GetComponent<PhysicsRaycaster>();

                        if (cameraRaycaster != null)
                        {
                            originalRaycasterMask = cameraRaycaster.eventMask;
                            cameraRaycaster.eventMask = equipmentEditingRaycastMask;
                        }

                        gui.windows.states.inEditMode = true;

                        gui.hud.ModeSelectStrategy.SetEdit(true);

                        // The back button listener is one-shot and is added once for each entry
                        // into edit mode from none.
                        BackButtonClicked.AddOnce(OnFinishEditMode);
                    }

                    editingCandidate.SetEditMode(true, true);

                    int editingCandidateId = editingCandidate.id;
                    
                    // Each list is cleared before binding, so the shared icon calls only the
                    // current candidate's handlers.
                    equipmentPlacementIcon.instance.onCancelClick.RemoveAllListeners();
                    equipmentPlacementIcon.instance.onCancelClick.AddListener(() => OnOverheadIconEditEquipmentCancel(editingCandidateId));

                    equipmentPlacementIcon.instance.onConfirmClick.RemoveAllListeners();
                    equipmentPlacementIcon.instance.onConfirmClick.AddListener(() => OnOverheadIconEditEquipmentConfirm(editingCandidateId));

                    equipmentPlacementIcon.instance.onRotateClick.RemoveAllListeners();
                    equipmentPlacementIcon.instance.onRotateClick.AddListener(() => OnOverheadIconEditEquipmentRotate(editingCandidateId));

                    equipmentPlacementIcon.instance.onSellClick.RemoveAllListeners();
                    equipmentPlacementIcon.instance.onSellClick.AddListener(() => OnOverheadIconEditEquipmentSell(editingCandidateId));

                    // A pending preview forces PreviewToBuy. Otherwise canSellOrStore chooses
                    // between Edit and EditNoSellStore. Wall-mounted or non-editable pieces appear
                    // as not movable.
                    var data = new OverheadUIDataEquipmentPlacement(
                        mode: pendingEquipment != null ? OverheadUIDataEquipmentPlacement.Mode.PreviewToBuy : (canSellOrStore ? OverheadUIDataEquipmentPlacement.Mode.Edit : OverheadUIDataEquipmentPlacement.Mode.EditNoSellStore),
                        movable: editingCandidate.editable && !editingCandidate.wallMounted,
                        rotatable: true);

                    data.ApplyData(equipmentPlacementIcon.instance);

                    equipmentPlacementIcon.icon.worldPositionProvider = editingCandidate.defaultWorldPositionProvider;
                    equipmentPlacementIcon.icon.worldPositionProvider.allowUpdate = true;
                    // Confirm is enabled only while the current placement is valid; drag and
                    // rotate update this flag afterwards.
                    equipmentPlacementIcon.instance.confirmActive = editingCandidate.placementState.IsValid;

                    editingCandidate.SetOverheadUIIcon(equipmentPlacementIcon, true);

                    // Other overhead icons are hidden, and the placement icon's sorting layer is
                    // kept as the only exception.
                    OverheadUIManager.instance.SetDefaultDisplayMode(false);
                    OverheadUIManager.instance.ClearLayerExceptions();
                    OverheadUIManager.instance.AddSortingLayerException(equipmentPlacementIcon.icon.sortingLayer);

                    if (editingCandidate.editable)
                    {
                        editingCandidate.roomConductor.SetGridColor(gridActiveColor);
                    }

                    // Non-editable candidates keep the press and click handlers instead of the
                    // drag handlers, so they can be edited in the menu but not moved.
                    SetActorEventHandlers(editingCandidate, true, editingCandidate.editable);

                    editingEquipment = editingCandidate;
                }
            }
            else if (editingEquipment != null)
            {
                // Exit path: each step that entering edit mode changed is undone.
                editingEquipment.roomConductor.SetGridColor(gridHiddenColor);

                if (movementMarkerInstance != null)
                {
                    movementMarkerInstance.gameObject.SetActive(false);
                    movementMarkerInstance.transform.SetParent(transform, false);
                }

                foreach (IEquipmentActor actor in actors.Values)
                {
                    actor.SetEditMode(false, false);
                }

                // The preview actor loses the placement icon but gets no new overhead UI; its
                // lifetime belongs to EquipmentEndPreviewModeRequest.
                if (pendingEquipment != null)
                {
                    if (ReferenceEquals(pendingEquipment.overheadUIIcon, equipmentPlacementIcon.icon))
                    {
                        pendingEquipment.RemoveOverheadUIIcon();
                    }

                    SetActorEventHandlers(pendingEquipment, editingMode: false, allowPlacing: pendingEquipment.editable);
                    pendingEquipment.SetEditMode(false, false);
                }
                else
                {
                    // A normally edited piece gets its state icon back once the placement icon is
                    // removed.
                    if (ReferenceEquals(editingEquipment.overheadUIIcon, equipmentPlacementIcon.icon))
                    {
                        editingEquipment.RemoveOverheadUIIcon();
                        UpdateOverheadUI(editingEquipment);
                    }

                    SetActorEventHandlers(editingEquipment, editingMode: false, allowPlacing: editingEquipment.editable);
                }

                OverheadUIManager.instance.ClearLayerExceptions();
                OverheadUIManager.instance.SetDefaultDisplayMode(true);

                // editingEquipment is cleared before the camera drag state is switched off and the
                // masks and thresholds are restored.
                editingEquipment = null;
                SetDragEquipmentMode(false);

                PhysicsRaycaster cameraRaycaster = Camera.main.gameObject.GetComponent<PhysicsRaycaster>();

                if (cameraRaycaster != null)
                {
                    cameraRaycaster.eventMask = originalRaycasterMask;
                }

                gui.windows.states.inEditMode = false;

                gui.hud.ModeSelectStrategy.SetEdit(false);

                if (standardDragThreshold > 0 && EventSystem.current != null)
                {
                    EventSystem.current.pixelDragThreshold = standardDragThreshold;
                    standardDragThreshold = -1;
                }
            }
        }

        private void OnFinishEditMode()
        {
            // Resets the HUD mode even when nothing is being edited; otherwise it behaves like
            // pressing cancel on the placement icon.
            gui.hud.ModeSelectStrategy.SetEdit(false);
            if (editingEquipment != null)
            {
                OnOverheadIconEditEquipmentCancel(editingEquipment.id);
            }
        }

        private void FinishEditMode()
        {
            logic.EditEquipmentRequest(EquipmentData.InvalidId);
        }

        private void SetDragEquipmentMode(bool enabled)
        {
            Debug.Log($"SetDragEquipmentMode {enabled}");

            CameraController camController = Camera.main.GetComponent<CameraController>();
            if (camController != null)
            {
                camController.states.dragEquip = enabled;
            }
        }

        private void ShowSkipPanel(IEquipmentInfo equipmentInfo, string actionName, bool animatedButton = false)
        {
            // Equipment with no skippable process shows no panel. The predicate passed to the
            // panel turns true once this equipment is no longer selected.
            ISkippable skippable = equipmentInfo.Skippable;

            if (skippable != null)
            {
                int equipmentId = equipmentInfo.id;

                gui.hud.skipPanel.Display(
                    skippable, animatedButton,
                    () => logic.selectedEquipmentId != equipmentId,
                    null, actionName);
            }
        }

        private void OnWindowOpened(bool isModal, bool hideOverheadUI)
        {
            // Modal windows and windows that hide overhead UI clear the selection.
            if (isModal || hideOverheadUI)
            {
                logic.SelectEquipmentRequest(EquipmentData.InvalidId);
            }
        }

        private void OnEquipmentSelected_HUDUpdate(int id, IEquipmentInfo equipmentInfo)
        {
            // The actor being edited gets no selection HUD.
            if(editingEquipment != null && editingEquipment.id == id)
            {
                return;
            }

            if (actors.TryGetValue(id, out var actor))
            {
                EquipmentSelected.Dispatch(actor);
            }

            switch (equipmentInfo.state)
            {
                case EquipmentState.Repairing:
                    ShowSkipPanel(equipmentInfo, Loc.Get("idRepair"));
                    break;

                case EquipmentState.Assembling:
                    {
                        ShowSkipPanel(equipmentInfo, Loc.Get("idAssembling"), animatedButton: false);
                    }
                    break;

                // Broken equipment shows no panel on selection; its overhead icon already covers
                // it.
                case EquipmentState.Broken:
                    break;

                case EquipmentState.Idle:
                {
                    // exercise buttons
                    switch (equipmentInfo.estateType.itemType)
                    {
                        case EstateType.Subtype.Exercise:
                        case EstateType.Subtype.ActiveDecor:
                            {
                                EstateType eqType = equipmentInfo.estateType;
                                // Upgrade info is fetched for active decor too, but only exercise
                                // equipment opens the exercise selector.
                                UpgradeAvailabilityState upgradeAvailablity = logic.GetEquipmentUpgradeInfo(id, out _, out var nextLevelInfo);
                                if (equipmentInfo.estateType.itemType == EstateType.Subtype.Exercise)
                                {
                                    bool control = false;
                                    // The exercise buttons are active only when the selected
                                    // character is player-controllable and can be trained by the
                                    // player; otherwise the panel shows in its inactive mode.
                                    if (characterInteractionProvider.selectedCharacterId != PersonData.InvalidId)
                                    {
                                        ICharacterActor characterActor = characterInteractionProvider.GetCharacterActor(characterInteractionProvider.selectedCharacterId);
                                        if (characterActor != null && characterActor.personInfo.isPlayerControllable && characterActor.personInfo.canBeTrainedByPlayer)
                                        {
                                            control = true;
                                        }
                                    }

                                    gui.hud.exerciseSelectorPanel.UpdateIcons(eqType);
                                    gui.hud.exerciseSelectorPanel.SetActiveMode(control);
                                    // With no next upgrade level, 0 is passed as the unlock level.
                                    gui.hud.exerciseSelectorPanel.SetUpgradeStates(upgradeAvailablity, equipmentInfo.upgradeLevel, nextLevelInfo == null ? 0: nextLevelInfo.unlockLevel);
                                    gui.hud.exerciseSelectorPanel.Show();
                                }

                                break;
                            }
                    }

                    break;
                }
            }

            gui.hud.RequestUpdateHUD();
        }

        private void OnEquipmentDeselected_HUDUpdate(int id)
        {
            if (actors.TryGetValue(id, out var actor))
            {
                EquipmentDeselected.Dispatch(actor);
                // Only exercise equipment hides the panels here.
                if (actor.equipmentInfo.estateType.itemType == EstateType.Subtype.Exercise)
                {
                    gui.hud.exerciseSelectorPanel.Hide();
                    gui.hud.skipPanel.Hide();
                }
            }

            gui.hud.RequestUpdateHUD();
        }

        private void OnCameraMove(float moveDist, bool overThreshold)
        {
            // Small camera movements under the threshold let a long press continue.
            if (overThreshold)
            {
                CancelEditPreparation();
            }
        }

        private void OnCameraDualTouch()
        {
            CancelEditPreparation();
        }

        private void OnLevelUp(int level)
        {
            // Levelling up can pass TvBox.MinLevel, so TV icons are rebuilt.
            UpdateOverheadUIForTV();
        }

        private void OnExerciseSelectorUpgradeEquipmentClick()
        {
            int upgradeCandidateId = logic.selectedEquipmentId;
            // Does nothing when nothing is selected or the selected id has no actor.
            if (upgradeCandidateId == EquipmentData.InvalidId || !actors.TryGetValue(upgradeCandidateId, out IEquipmentActor actor))
            {
                return;
            }

            EstateType eqType = actor.equipmentInfo.estateType;

            UpgradeAvailabilityState equipmentState = logic.GetEquipmentUpgradeInfo(upgradeCandidateId, out var currentLvlInfo, out var nextLvlInfo);
            int eqLvl = actor.equipmentInfo.upgradeLevel;
            int platinum = Wallet.GetAmountOf(CurrencyType.Platinum);

            gui.upgradeEquipment.Show(upgradeCandidateId, null, ResourcesProvider.GetEquipmentIcon(eqType.locNameId), Loc.Get(eqType.locNameId), equipmentState, eqLvl, platinum, currentLvlInfo, nextLvlInfo);
        }

        private void OnUpgradeEquipmentClick(int upgradeCandidateId)
        {
            if (upgradeCandidateId == EquipmentData.InvalidId)
            {
                return;
            }

            UpgradeAvailabilityState equipmentState = logic.GetEquipmentUpgradeInfo(upgradeCandidateId,
                out _, out var nextLvlInfo);

            // Upgrades only when the logic reports the equipment as available and a next level
            // exists; other states do nothing on this click.
            if (equipmentState == UpgradeAvailabilityState.EquipmentAvailable && nextLvlInfo != null)
            {
                ItemPrice requiredSpend = nextLvlInfo.Price;
                if (playerProfileInteractionProvider.CanSpend(requiredSpend))
                {
                    logic.UpgradeEquipment(upgradeCandidateId);
                }
                else
                {
                    // On a shortage, a confirm dialog offers the missing amount for extra bucks. A
                    // null shortage cost ends the click without a dialog.
                    ItemPrice price = playerProfileInteractionProvider.GetShortageCost(requiredSpend);
                    if (price == null)
                        return;
                    gui.confirmWithBucks.OnNeedResources(price,
                        playerProfileInteractionProvider.storage.GetExtraBucksPrice(requiredSpend).value,
                        false);

                    // The shop button opens the bank on the FitBucks tab and records where it was
                    // opened from.
                    gui.confirmWithBucks.OnOpenShop = () =>
                    {
                        WindowWithOptionsRequest.Dispatch(new Bank(), new BankWindowOptions { Currency = CurrencyType.FitBucks });
                        Analytics.DetailedGameEvent("Bank Open", "From", "UpgradeEquipmentClick");
                    };

                    gui.confirmWithBucks.OnConfirm = () =>
                        logic.UpgradeEquipment(upgradeCandidateId, true);
                }
            }
        }

        #endregion
    }
}
