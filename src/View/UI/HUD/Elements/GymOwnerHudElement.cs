/*
 * On each show, sets up the GymOwnerViewModel on the same object with the injected gym owner's
 * Owner.
 */
using GalraLio.MyGym.Logic.Rooms;

namespace GalraLio.MyGym.View.UI.HUD.Elements {
    public class GymOwnerHudElement : HudElement {
        [Inject]
        public GymOwner GymOwner { get; set; }

        protected override void OnElementShown(bool value) {
            if (value) {
                GetComponent<GymOwnerViewModel>().Setup(GymOwner.Owner);
            }
        }
    }
}
