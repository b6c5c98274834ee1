/*
 * Juice bar HUD button that stays enabled while the juice bar feature can be unlocked or is
 * pending. When the button is shown, it gives activeText a getter that reads the feature state and
 * the juice bar room's skippable timer each time it runs, and it switches the badge on or off as
 * it does so.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class JuiceBarHudButton : HudButton {
        [Inject]
        public LogicJuiceBar JuiceBar { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [SerializeField]
        [EditorAssigned]
        protected GameObject badge;

        [SerializeField]
        [EditorAssigned]
        protected ActiveText activeText;

        /// <summary>
        /// Enabled for exactly two results, AvailableForUnlock and Pending; any other result
        /// disables the button.
        /// </summary>
        protected override bool CanBeEnabled {
            get {
                CanUseFeatureResult result = JuiceBar.CanUseMyFeature;
                return result.Type == CanUseFeatureResult.ResultType.AvailableForUnlock ||
                       JuiceBar.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.Pending;
            }
        }

        protected override void OnElementShown(bool value)
        {
            // The getter is assigned only when none is set yet, so later show events keep the
            // first one. This happens whether value is true or false.
            if (activeText.textGetter == null)
            {
                activeText.textGetter = GetUnlockTimerString;
            }
        }

        /// <summary>
        /// AvailableForUnlock gives idNew with the badge on. Pending with TimeLeft 0 gives idReady
        /// with the badge on, while Pending with 90 left hides the badge and returns the formatted
        /// time. Any other state, or no skippable, returns an empty string and leaves the badge as
        /// it was.
        /// </summary>
        private string GetUnlockTimerString() {
            CanUseFeatureResult result = JuiceBar.CanUseMyFeature;
            if (result.Type == CanUseFeatureResult.ResultType.AvailableForUnlock) {
                badge.SetActive(true);
                return Loc.Get("idNew");
            }

            if (result.Type == CanUseFeatureResult.ResultType.Pending) {
                var skippable = RoomManager.Get<JuiceBarRoom>().Skippable;
                if (skippable != null) {
                    if (skippable.TimeLeft <= 0f) {
                        badge.SetActive(true);
                        return Loc.Get("idReady");
                    } else {
                        badge.SetActive(false);
                        return PrintHelper.GetTimeString(skippable.TimeLeft);
                    }
                }
            }

            return string.Empty;
        }
    }
}
