/*
 * Fit points counter that pushes its value into an AnimatedCounter on the same object, from the
 * update signal and from the profile whenever it is shown.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Counters {
    public class FitPointsHudCounter : HudElement {
        [Inject]
        public FitPointsUpdated FitPointsUpdated { get; set; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        private AnimatedCounter counter;

        protected override void Awake() {
            base.Awake();
            // Fetched in Awake so that it exists before Start subscribes to the update signal.
            counter = GetComponent<AnimatedCounter>();
        }

        protected override void Start() {
            base.Start();
            FitPointsUpdated.AddListener(OnFitPointsUpdated);
        }

        protected override void OnElementShown(bool value) {
            if (value) {
                OnFitPointsUpdated(PlayerProfile.GetFitPointsCount());
            }
        }

        private void OnFitPointsUpdated(int value) {
            counter.value = value;
        }
    }
}
