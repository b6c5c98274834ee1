/*
 * Connects room logic from IRoomManager to the room views in the game scene. It listens to logic
 * events about expand availability and finished unlocks, and wires each room view's request events
 * in Start, removing them in OnDestroy. It turns those requests into unlock and expand windows,
 * locked-room messages and HUD mode changes. Expanding runs in order: a view asks to prepare,
 * which records currentExpandPrepareRoom. It then asks to start, which ends the prepare state and
 * opens the buy window. Buying calls BuyExpand, then OnExpandConfirmed, then the logic room's
 * TryExpandRequest. Activating or deactivating a room first cancels any pending expand
 * preparation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.OverheadUI;

using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Common.SkipLogic;

using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Room;
using System.Threading.Tasks;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Presentation.Helpers;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.UnlockWindow;

using System;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Presentation.Facades
{
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/Presentation/Facades/Presentation Club Game")]
	public class RoomsPresenterGame : RoomsPresenterBase
	{
		public LayerMask expandPreparationRaycastMask;

		/// <summary>
		/// Null means there is no saved raycaster mask to put back. EndExpandPrepareState restores
		/// the mask only when it is set, then clears it, so a saved mask is restored at most once.
		/// </summary>
		protected LayerMask? originalRaycasterMask;
		/// <summary>
		/// The room view whose prepare-to-expand request was accepted. A non-null value means
		/// prepare mode is active; CancelExpandPrepare and OnStartExpandRequest clear it.
		/// </summary>
		protected IRoomView currentExpandPrepareRoom;

		[Inject]
		public BackButtonClicked BackButtonClicked { get; set; }
		[Inject]
		public WindowHideRequest WindowHideRequest { get; set; }

		[Inject]
		public LogicTutorial LogicTutorial { get; set; }

		/// <summary>
		/// Adds this class's two handlers on top of the base subscriptions. Unsubscribe must remove
		/// the same pair, or the logic keeps calling into this presenter.
		/// </summary>
		public override void Subscribe(IRoomManager logic) {
			base.Subscribe(logic);
			logic.onRoomsExpandAvailabilityUpdatedEvent += OnRoomsExpandAvailabilityUpdatedEvent;
			logic.OnRoomUnlockComplete += OnRoomUnlockCompleteEvent;
		}

		public override void Unsubscribe(IRoomManager logic) {
			base.Unsubscribe(logic);
			logic.onRoomsExpandAvailabilityUpdatedEvent -= OnRoomsExpandAvailabilityUpdatedEvent;
			logic.OnRoomUnlockComplete -= OnRoomUnlockCompleteEvent;
		}

		/// <summary>
		/// Handlers are attached to every room view before room.Init(this) runs, so any request a
		/// view raises during Init already reaches this presenter.
		/// </summary>
		protected override void Start() {
			base.Start();

			var iter = rooms.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var room = iter.Current;
				room.transitionToRoomCheckRequest += OnTransitionToRoomCheckRequest;
				room.roomUnlockRequest += OnRoomUnlockRequest;
				room.startExpandRequest += OnStartExpandRequest;
				room.prepareToExpandRequest += OnPrepareToExpandRequest;
				room.onCannotExpand += OnCannotExpand;
				room.Init(this);
			}
		}

		/// <summary>
		/// Removes exactly the five handlers added in Start. Nothing here reverses room.Init.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();

			var iter = rooms.Values.GetEnumerator();
			while (iter.MoveNext()) {
				var room = iter.Current;
				room.transitionToRoomCheckRequest -= OnTransitionToRoomCheckRequest;
				room.roomUnlockRequest -= OnRoomUnlockRequest;
				room.startExpandRequest -= OnStartExpandRequest;
				room.prepareToExpandRequest -= OnPrepareToExpandRequest;
				room.onCannotExpand -= OnCannotExpand;
			}
		}

		#region game view control

		/// <summary>
		/// Shows the gym unlock message.
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="roomName">Room name.</param>
		/// <param name="skippable">Skippable.</param>
		public override void ShowGymUnlockMessage(string title, string message, RoomType roomName,
			ISkippable skippable)
		{
			// The skippable overload builds a window around a running timer. Both overloads route
			// the unlock button to OnGymUnlockPressed.
			GymUnlockViewData gymUnlockViewData =  new GymUnlockViewData(roomName, title, message, skippable);
			UnlockWindowOptions options = new UnlockWindowOptions { GymUnlockViewData = gymUnlockViewData, OnUnlockPressed = OnGymUnlockPressed };
			WindowWithOptionsRequest.Dispatch(new Unlock(), options);
		}

		public override void ShowGymUnlockMessage(string title, string message, RoomType roomName,
			Cost cost)
		{
			// The cost overload also passes the player profile provider into the view data, next
			// to the cost.
			GymUnlockViewData gymUnlockViewData = new GymUnlockViewData(roomName, title, message, cost, playerProfileInteractionProvider);
			UnlockWindowOptions options = new UnlockWindowOptions { GymUnlockViewData = gymUnlockViewData, OnUnlockPressed = OnGymUnlockPressed };
			WindowWithOptionsRequest.Dispatch(new Unlock(), options);
		}

		#endregion
		#region game view events

        /// <summary>
        /// Raises the room deactivated event.
        /// </summary>
        /// <param name="roomName">Room name.</param>
        protected override void OnRoomDeactivatedEvent (RoomType roomName) {
            // Pending expand preparation is cancelled before the base handler runs, so a
            // deactivated room never stays in prepare mode.
            CancelExpandPrepare();
            base.OnRoomDeactivatedEvent(roomName);

            IRoomView room;
            if (rooms.TryGetValue(roomName.ToString(), out room)) {
                // The HUD is reset only when the deactivated room has a view registered in this
                // presenter.
                gui.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.None);

                //if opened window is not buy with resources show default window
                if (gui.windows.GetCurrentType().IsNot<BuyWithResources>()) {
                    gui.windows.OnShowDefault();
                }
            }
        }

		/// <summary>
		/// Raises the room activated event.
		/// </summary>
		/// <param name="roomName">Room name.</param>
		protected override void OnRoomActivatedEvent(RoomType roomName)
		{
			// As on deactivation, prepare mode is dropped before the base handler runs.
			CancelExpandPrepare();
			base.OnRoomActivatedEvent(roomName);

			IRoomView room;
			if (rooms.TryGetValue(roomName.ToString(), out room))
			{
				// The HUD mode comes from the view's setup data, not from the roomName argument.
				// PainClinic maps to the Club mode, and room types not listed leave the HUD mode
				// unchanged.
				RoomType type = room.RoomConductor.RoomSetupDataInfo.roomType;

				if (type == RoomType.SportClub)
				{
					gui.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.SportClub);
				}
				else if (type == RoomType.PainClinic)
				{
					gui.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.Club);
				}
				else if (type == RoomType.JuiceBar)
				{
					gui.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.JuiceBar);
				}
			}
		}

		#endregion
		#region expand

		/// <summary>
		/// Recomputes the expand badge state for every room view. Examples: a skippable with
		/// TimeLeft 0 gives ExpandComplete, and TimeLeft 12 gives ExpandPending. With no skippable
		/// at ExpandLevel 0, a next level of 5 and a player level of 6 give ExpandAvailable, while
		/// a player level of 4 leaves None. With no skippable above level 0, any non-null expand
		/// cost gives ExpandAvailable.
		/// </summary>
		private void OnRoomsExpandAvailabilityUpdatedEvent()
		{
			var iter = rooms.GetEnumerator();

			while (iter.MoveNext())
			{
				var pair = iter.Current;
				// The logic room is looked up through the view's setup room type, so each view and
				// its logic room must share that type.
				Room room = logic.Get(pair.Value.RoomConductor.RoomSetupDataInfo.roomType);
				ExpandAvailabilityState expandAvailability = ExpandAvailabilityState.None;
				ISkippable availableSkippable = room.Skippable;
				if (availableSkippable != null)
				{
					if (availableSkippable.TimeLeft <= 0f)
					{
						expandAvailability = ExpandAvailabilityState.ExpandComplete;
					}
					else
					{
						expandAvailability = ExpandAvailabilityState.ExpandPending;
					}
				}
				else if (room.ExpandLevel == 0)
				{
					// A next level of 0 or below never makes the room available; elsewhere in this
					// class that value is treated as the maximum expand level.
					int unlockLevel = room.GetNextExpandLevel();
					if (unlockLevel > 0 && playerProfileInteractionProvider.level >= unlockLevel)
					{
						expandAvailability = ExpandAvailabilityState.ExpandAvailable;
					}
				}
				else
				{
					Cost cost = room.GetExpandCost();
					if (cost != null)
					{
						expandAvailability = ExpandAvailabilityState.ExpandAvailable;
					}
				}

				// The skippable is handed to the view together with the state and may be null.
				pair.Value.SetExpandAvailableState(expandAvailability, availableSkippable);
			}
		}

		private void OnRoomUnlockCompleteEvent(RoomType roomName)
		{
			// If the unlocked room is not the active one but is an activation candidate, it is
			// activated. In every other case, including when it is already active, its view plays
			// the unlocked transition.
			if (_activeRoomName != roomName.ToString() && activeRoomCandidates.Contains(roomName))
			{
				logic.ActivateRoom(roomName);
			}
			else
			{
				IRoomView roomView;
				if (rooms.TryGetValue(roomName.ToString(), out roomView))
				{
					roomView.TransitionToUnlockedRoom();
				}
			}
		}

		/// <summary>
		/// Leaves prepare mode: shows the whole HUD again, clears the edit-mode flag on the window
		/// states and resets the overhead UI display mode. It also puts back any saved event mask
		/// on the main camera's PhysicsRaycaster.
		/// </summary>
		private void EndExpandPrepareState()
		{
			gui.hud.ShowAll();
			gui.windows.states.inEditMode = false;
			OverheadUIManager.instance.SetDefaultDisplayMode();

			if (originalRaycasterMask != null)
			{
				PhysicsRaycaster raycaster = Camera.main.gameObject.GetComponent<PhysicsRaycaster>();
				if (raycaster != null)
				{
					raycaster.eventMask = originalRaycasterMask.Value;
				}
				originalRaycasterMask = null;
			}
		}

		/// <summary>
		/// Opens a confirm window only for views in BlockGrid expand mode and only when the cell
		/// size for the room's current ExpandLevel is positive. That size is shown as "newSize",
		/// next to the style points for the next expand level. Closing the window by user click
		/// ends the view's expand. Buying runs BuyExpand with the same block index.
		/// </summary>
		private void ShowExpandConfirm(RoomType type, Cost cost, int blockIndex) {
			IRoomView roomView;
			string stringRoomType = type.ToString();

            if (rooms.TryGetValue(stringRoomType, out roomView) &&
				roomView.RoomConductor.RoomSetupDataInfo.roomExpandMode == RoomExpandMode.BlockGrid) {

                Room room = logic.Get(type);
                int modifier = room.GetSizeInCellsAtExpandLevel(room.ExpandLevel);

                if (modifier > 0) {

					BuyWithResourcesView buyWithResources = PresentationBuyHelper.BuyWithResources(gui,
                    playerProfileInteractionProvider,
                    cost, () => BuyExpand(roomView, type, blockIndex));
                    // If the helper returns no view, no window text is set.
                    if (buyWithResources != null) {
                        buyWithResources.header = Loc.Get("expandHeader");
                        buyWithResources.OnClosedByUserClick_Callback = roomView.ExpandEnded;
                        UIGenericView isolatedView = buyWithResources.IsolateHeader("expandGym");
                        int stylePoints = logic.RoomCapacity.GetStylePointsNextExpandLevel(type);
                        isolatedView.SetText("newSize", modifier.ToString());
                        isolatedView.SetText("newStyle", stylePoints.ToString());
                        isolatedView.SetText("expandNewGymSize", Loc.Get("expandNewGymSize"));
                        isolatedView.SetText("expandStyleReward", Loc.Get("expandStyleReward"));
                        buyWithResources.actionButtonPrefixText = Loc.Get("idExpand");
                    }
                }
            }
		}

		/// <summary>
		/// Hides the buy window only when the logic accepted the expansion; otherwise the view's
		/// expand is ended.
		/// </summary>
		private void BuyExpand(IRoomView room, RoomType roomName, int blockIndex) {
			if (OnExpandConfirmed(roomName, blockIndex)) {
				gui.buyWithResources.Hide();
			} else {
				room.ExpandEnded();
			}
		}

		/// <summary>
		/// Does nothing in edit mode. For the two level-based reasons it looks up the next expand
		/// level. If that level is 0 or below, the reason becomes AtMaxExpandLevel; for example,
		/// InsufficientLevel with a next level of 0 shows the max-level message. Other reasons pass
		/// level 0.
		/// </summary>
		private void OnCannotExpand(RoomType roomName, CannotExpandReason reason, Action onConfirm = null) {
			if (!equipmentInteractionProvider.isInEditMode) {
				int level = 0;
				if (reason == CannotExpandReason.InsufficientLevel || reason == CannotExpandReason.AvailableAtLevel) {
					level = logic.Get(roomName).GetNextExpandLevel();
					if (level <= 0) {
						reason = CannotExpandReason.AtMaxExpandLevel;
					}
				}
				gui.confirmWnd.OnCannotExpandConfirm(reason, level);
				// Set after the window is opened. A null onConfirm replaces any earlier callback.
				gui.confirmWnd.OnConfirm = onConfirm;
			}
		}

		/// <summary>
		/// The field is cleared before EndExpandPrepareState and ExpandEnded run, so a call made
		/// again from inside them finds nothing to cancel.
		/// </summary>
		private void CancelExpandPrepare() {
			if (currentExpandPrepareRoom != null) {
				var room = currentExpandPrepareRoom;
				currentExpandPrepareRoom = null;
				EndExpandPrepareState();
				room.ExpandEnded();
			}
		}

		/// <summary>
		/// Returning true accepts preparation: the view is recorded and any selected character is
		/// deselected. Edit mode or an unknown room returns false and leaves the field unchanged.
		/// </summary>
		private bool OnPrepareToExpandRequest(RoomType roomName) {
			if (!equipmentInteractionProvider.isInEditMode) {
				IRoomView room;
				if (rooms.TryGetValue(roomName.ToString(), out room)) {
					currentExpandPrepareRoom = room;
					if (characterInteractionProvider.selectedCharacterId != PersonData.InvalidId) {
						characterInteractionProvider.DeselectCharacter(characterInteractionProvider.selectedCharacterId);
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Prepare mode ends here on every call, even when edit mode or an unknown room stops the
		/// expand afterwards.
		/// </summary>
		private void OnStartExpandRequest(RoomType type, int blockIndex) {
			currentExpandPrepareRoom = null;
			EndExpandPrepareState();

			string stringRoomType = type.ToString();

			IRoomView room;
			if (!equipmentInteractionProvider.isInEditMode &&
				rooms.TryGetValue(stringRoomType, out room)) {
				Room logicRoom = logic.Get(type);
				Cost cost = logicRoom.GetExpandCost();
				bool xAvailable = logicRoom.CanExpandX;
				bool yAvailable = logicRoom.CanExpandY;
				// A non-null cost lets the view check the block index against the X and Y expand
				// limits before the confirm window opens. A null cost reports InsufficientLevel
				// when a next level above 0 exists, and AtMaxExpandLevel otherwise.
				if (cost != null) {
					if (room.CheckForExpandStart(xAvailable, yAvailable, blockIndex)) {
						ShowExpandConfirm(type, cost, blockIndex);
					}
				} else {
					int level = logicRoom.GetNextExpandLevel();
					OnCannotExpand(type, level > 0 ? CannotExpandReason.InsufficientLevel : CannotExpandReason.AtMaxExpandLevel);
				}
			}
		}

		/// <summary>
		/// Returns true only when the logic room accepts the block. Success switches the HUD to
		/// Club and refreshes style; rejection ends the view's expand. An unknown view returns
		/// false without touching any view.
		/// </summary>
		private bool OnExpandConfirmed(RoomType roomName, int blockIndex) {
			IRoomView room;
			if (rooms.TryGetValue(roomName.ToString(), out room)) {
				if (logic.Get(roomName).TryExpandRequest(blockIndex)) {
					gui.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.Club);

					UpdateStyle();

					return true;
				} else {
					room.ExpandEnded();
				}
			}
			return false;
		}

		/// <summary>
		/// Decides whether a view may transition into a room. A running tutorial always blocks it,
		/// and any room already expanded (ExpandLevel above 0) always allows it. A level-0 room
		/// needs a registered view and a next level of 0 or more.
		/// </summary>
		private bool OnTransitionToRoomCheckRequest(RoomType roomName) {
            if (LogicTutorial.IsAnyTutorialRunning) {
                return false;
            }

			Room room = logic.Get(roomName);
			if (room.ExpandLevel > 0) {
				return true;
			}

            IRoomView roomView;
            if (rooms.TryGetValue(roomName.ToString(), out roomView)) {
				int unlockLevel = room.GetNextExpandLevel();
				if (unlockLevel < 0) {
					return false;
				}
                
				if (playerProfileInteractionProvider.level >= unlockLevel) {
					ISkippable skippable = room.Skippable;
					if (skippable != null && skippable.TimeLeft <= 0f) {
						// The skip is started without being awaited, and the transition is allowed
						// right away. When the player meets the level but there is no finished
						// timer, the method returns false with no message.
						skippable.TrySkipAsync();
						return true;
					}
				} else if (!equipmentInteractionProvider.isInEditMode) {
					if (playerProfileInteractionProvider.level >= unlockLevel) {
						roomView.ShowLockedView(Loc.Get(string.Format("unlock{0}AvailableMessage", roomName)));
					} else if (!LogicTutorial.IsAnyTutorialRunning) {
						// Below the unlock level and outside edit mode, the locked view shows the
						// required level formatted into the message.
						roomView.ShowLockedView(Loc.Get(string.Format("unlock{0}Message", roomName), unlockLevel));
					}
                }
			}
			return false;
        }

		/// <summary>
		/// Handles unlock and stage requests for rooms in None or Linear expand mode; views in any
		/// other mode return at the switch. A tutorial or a missing view also stops the request,
		/// and a missing view is logged as an error.
		/// </summary>
		private void OnRoomUnlockRequest(RoomType type, int desiredExpandStage) {

            if (LogicTutorial.IsAnyTutorialRunning) {
                return;
            }

            string stringRoomType = type.ToString();

            IRoomView roomView;
            var success = rooms.TryGetValue(stringRoomType, out roomView);
            if (!success)
            {
                Debug.LogError($"Room doesn't exist: {type}. WHAT?");
                return;
            }

            var roomExpandMode = roomView.RoomConductor.RoomSetupDataInfo.roomExpandMode;
            switch (roomExpandMode)
            {
                case RoomExpandMode.None:
                case RoomExpandMode.Linear:
                    break;
                default:
                    return;            
            }

            Room room = logic.Get(type);
			int unlockLevel = room.GetNextExpandLevel();
			// A negative next level opens an unavailable dialog, filled with the unlock level of
			// the requested stage.
			if (unlockLevel < 0)
			{
				gui.confirmWnd.OnCustom(Loc.Get(string.Format("unlock{0}Room{1}Header", stringRoomType, desiredExpandStage)),
					Loc.Get(string.Format("unlock{0}Room{1}InavailableMessage", stringRoomType, desiredExpandStage), room.GetExpandUnlockLevel(desiredExpandStage)));
				return;
            }

            int currExpandStage = room.ExpandLevel;
            // A negative stage means "the next one"; for example, ExpandLevel 2 with -1 requests
            // stage 3.
            if (desiredExpandStage < 0)
            {
                desiredExpandStage = currExpandStage + 1;
            }

            // Proceeds only if the player meets the level and the stage is at most one above the
            // current one. For example, current stage 2 with a request for 4 falls to the else
            // branch.
            if (playerProfileInteractionProvider.level >= unlockLevel && desiredExpandStage <= currExpandStage + 1)  
            {
                Cost cost = room.GetExpandCost();
                if (cost == null) {
                    return;
                }

				// With no timer, a cost window opens: the build text at stage 0, the stage text
				// above it. A finished timer is skipped without waiting and the windows are
				// hidden. A running timer opens the waiting window. The windows are only shown
				// outside edit mode.
				ISkippable skippable = room.Skippable;
                if (skippable == null) {
                    if (!equipmentInteractionProvider.isInEditMode) {
                        if (currExpandStage == 0) {
                            // Build room
                            ShowGymUnlockMessage(Loc.Get(string.Format("unlock{0}Header", stringRoomType)),
											Loc.Get(string.Format("unlock{0}AvailableMessage", stringRoomType)), type, cost);
                        } else {
                            // Expand room
                            ShowGymUnlockMessage(
                                Loc.Get(string.Format("unlock{0}Room{1}Header", stringRoomType, desiredExpandStage)),
                                Loc.Get(string.Format("unlock{0}Room{1}Message", stringRoomType, desiredExpandStage)), type, cost);
                        }
                    }
                } else if (skippable.TimeLeft <= 0f) {
                    skippable.TrySkipAsync();
                    WindowHideRequest.Dispatch();
                } else if (!equipmentInteractionProvider.isInEditMode) {
                    if (currExpandStage == 0) {
						ShowGymUnlockMessage(Loc.Get(string.Format("unlock{0}Header", stringRoomType)),
								Loc.Get(string.Format("unlock{0}Waiting", stringRoomType)), type, skippable);
                    } else {
                        ShowGymUnlockMessage(
                            Loc.Get(string.Format("unlock{0}Room{1}Header", stringRoomType, desiredExpandStage)),
                            Loc.Get(string.Format("unlock{0}Room{1}WaitMessage", stringRoomType, desiredExpandStage)), type, skippable);
                    }
                }
            } else if (!equipmentInteractionProvider.isInEditMode){
                if (currExpandStage == 0)
                {
                    if (playerProfileInteractionProvider.level >= unlockLevel)
                    {
                        roomView.ShowLockedView(Loc.Get(string.Format("unlock{0}AvailableMessage", stringRoomType)));
                    }
                    else if (!LogicTutorial.IsAnyTutorialRunning)
                    {
                        roomView.ShowLockedView(Loc.Get(string.Format("unlock{0}Message", stringRoomType), unlockLevel));
                    }
                }
                else
                {
                    // For stages above 0 this shows a custom dialog. A positive unlock level uses
                    // the room-specific message; otherwise a fixed localization key is used. The
                    // level is passed to the dialog either way.
                    int unlock = room.GetExpandUnlockLevel(desiredExpandStage);
                    string message = unlock > 0 ? Loc.Get(string.Format("unlock{0}RoomInavailableMessage", stringRoomType)) :
                        Loc.Get("unlockSportClubRoom4InavailableMessage");
					gui.confirmWnd.OnCustom(Loc.Get(string.Format("unlock{0}Room{1}Header", stringRoomType, desiredExpandStage)), message, null, false, null, unlock);
                }
            }
        }

        /// <summary>
        /// Awaited by the unlock window's button. When the room already has a timer, it awaits the
        /// skip and returns true only on Skipped, hiding the windows. Otherwise it asks the logic
        /// to unlock. If that creates a timer, the waiting window replaces the current one and the
        /// result is false. If no timer follows, the unlock was immediate: windows hide, the view
        /// transitions, and the result is true. A refused request or an unknown room also returns
        /// false.
        /// </summary>
        private async Task<bool> OnGymUnlockPressed(RoomType type) {
            String stringtype = type.ToString();

            IRoomView roomView;
            if (rooms.TryGetValue(stringtype, out roomView)) {
                Room room = logic.Get(type);
				// Captured before TryUnlockRequest, so the waiting texts name the stage being
				// built; for example, roomLevel 1 selects the keys formatted with stage 2.
				int roomLevel = room.ExpandLevel;

                ISkippable skippable = room.Skippable;
				if (skippable != null) {
					SkipResult result = await skippable.TrySkipAsync();
					if (result == SkipResult.Skipped) {
                        WindowHideRequest.Dispatch();
                        return true;
                    }
					return false;
				}

                if (room.TryUnlockRequest ()) {

					skippable = room.Skippable;
                    if (skippable != null) {
                        if (roomLevel == 0) {
							ShowGymUnlockMessage(Loc.Get(string.Format ("unlock{0}Header", stringtype)),
								Loc.Get (string.Format ("unlock{0}Waiting", stringtype)), type, skippable);
						} else {
                            ShowGymUnlockMessage(
                              Loc.Get (string.Format ("unlock{0}Room{1}Header", stringtype, roomLevel + 1)),
                              Loc.Get (string.Format ("unlock{0}Room{1}Message", stringtype, roomLevel + 1)), type, skippable);
                        }
                    } else {
                        WindowHideRequest.Dispatch();
                        roomView.TransitionToUnlockedRoom();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
