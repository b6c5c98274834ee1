using strange.extensions.mediation.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.CameraHelpers;

namespace GalraLio.MyGym.View.Rooms
{
    public class RoomActivator: IRoomActivator
    {
        #region Injections

        [Inject]
        public GlobalViewData GlobalViewData
        {
            get;
            set;
        }

        [Inject]
        public SwitchGlobalViewSignal SwitchGlobalViewSignal
        {
            get;
            set;
        }

        #endregion

        #region Private members

        // Stores any changes to the room's Activate/Deactivate state that were ignored due to
        // switching to the global view (when an alternative state would be set). When global view
        // switches off, this alternative state will be applied.
        private bool isActiveBehindGlobalView;

        #endregion

        #region IRoomActivator implementation

        public RoomView View
        {
            get;
            set;
        }

        [PostConstruct]
        public void Init()
        {
            // Subscribes once after injection; both injected properties must be set before this
            // runs.
            SwitchGlobalViewSignal.AddListener(OnGlobalViewSwitched);
        }

        // Uses this method to (de)activate this room's view instead of directly setting its state, so
        // the room will be (de)activated even when the global view is switched on.
        public void SetActiveState(bool active)
        {
            // The requested state is recorded even while the overview map is showing, so it can be
            // applied when the overview closes.
            isActiveBehindGlobalView = active;

            // While the overview map is on, the view stays hidden and only the stored state
            // changes.
            if (!GlobalViewData.IsGlobalViewEnabled)
            {
                View.SetActiveState(active);
            }
        }

        #endregion

        #region Event handlers

        // Called when the game switches between the global and normal modes.
        private void OnGlobalViewSwitched(bool isGlobalViewEnabled)
        {
            if (isGlobalViewEnabled)
            {
                // The current state is captured before hiding, so a room that was active comes
                // back active after the overview closes.
                isActiveBehindGlobalView = View.IsActivated;
                View.SetActiveState(false);
            }
            else
            {
                // Restores the last state, including any change requested while the overview map
                // was showing.
                View.SetActiveState(isActiveBehindGlobalView);
            }
        }

        #endregion
    }
}
