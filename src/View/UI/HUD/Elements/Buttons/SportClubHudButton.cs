/*
 * Sport club HUD button, enabled while the sportsmen feature can be unlocked or is pending. When
 * shown, it gives the time text a getter that reports the unlock or timer state of the sport club
 * room and switches the badge on or off.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class SportClubHudButton : HudButton {
        [Inject]
        public LogicSportsmen LogicSportsmen { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [SerializeField]
        [EditorAssigned]
        protected GameObject badge;

        [SerializeField]
        [EditorAssigned]
        protected ActiveText time;

        protected override bool CanBeEnabled {
            get {
                CanUseFeatureResult result = LogicSportsmen.CanUseMyFeature;
                return result.Type == CanUseFeatureResult.ResultType.AvailableForUnlock ||
                       LogicSportsmen.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.Pending;
	        }
        }

        protected override void OnElementShown(bool value)
        {
            if (value)
            {
                // The getter is reassigned on every show, replacing any earlier one; hiding the
                // button leaves it in place.
                time.textGetter = GetUnlockTimerString;
            }
        }

        /// <summary>
        /// AvailableForUnlock yields idNew with the badge on. Pending with TimeLeft at or below 0
        /// yields idReady with the badge on; with time above 0, such as 90, it hides the badge and
        /// yields the formatted time. Anything else returns an empty string and leaves the badge
        /// alone.
        /// </summary>
        private string GetUnlockTimerString() {
            CanUseFeatureResult result = LogicSportsmen.CanUseMyFeature;
            if (result.Type == CanUseFeatureResult.ResultType.AvailableForUnlock) {
                badge.SetActive(true);
                return Loc.Get("idNew");
            }

            if (result.Type == CanUseFeatureResult.ResultType.Pending) {
                var skippable = RoomManager.Get<SportClubRoom>().Skippable;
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
