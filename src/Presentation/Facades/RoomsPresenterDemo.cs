/*
 * Presenter for the demo club that adds two behaviours to the base room handling. The first is a
 * check each room view runs before it moves to that room. The second is a one-shot back-button
 * action that hides the HUD and dispatches RestoreMyGym. The check handlers are attached in Start
 * and detached in OnDestroy.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.View.Rooms;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Club Demo")]
    [DisallowMultipleComponent]
    public class RoomsPresenterDemo : RoomsPresenterBase
    {
        #region Injects

        
        [Inject] public BackButtonClicked BackButtonClicked { get; set; }
        [Inject] public RestoreMyGym RestoreMyGym { get; set; }
        #endregion

        protected override void Start()
        {
            base.Start();
            foreach (var roomView in rooms.Values)
            {
                roomView.transitionToRoomCheckRequest += OnTransitionToRoomCheckRequest;
            }

            // AddOnce runs the action only on the first back-button press.
            BackButtonClicked.AddOnce(
                () =>
                    {
                        gui.hud.ShowAll(false);
                        RestoreMyGym.Dispatch();
                    });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            foreach (var roomView in rooms.Values)
            {
                roomView.transitionToRoomCheckRequest -= OnTransitionToRoomCheckRequest;
            }
        }

        /// <summary>
        /// Any room already expanded past level 0 is always allowed; an unknown room is refused.
        /// </summary>
        private bool OnTransitionToRoomCheckRequest(RoomType roomName)
        {
            if (logic.Get(roomName).ExpandLevel > 0)
                return true;
            
            IRoomView roomView;
            if (rooms.TryGetValue(roomName.ToString(), out roomView))
            {
                // Only SportClub is gated by player level; other room types pass.
                if (roomView.RoomConductor.RoomSetupDataInfo.roomType == RoomType.SportClub)
                {
                    var nextExpandLevel = logic.Get(roomName).GetNextExpandLevel();
                    // A negative next level is treated as nothing to unlock, so the transition is
                    // refused.
                    if (nextExpandLevel < 0)
                        return false;
                    // For example, if the next expand level is 5, a level-4 player is refused and
                    // a level-5 player is allowed.
                    var unlockedByLevel = playerProfileInteractionProvider.level >= nextExpandLevel;
                    return unlockedByLevel;
                }
                else
                    return true;
            }

            return false;
        }
    }
}
