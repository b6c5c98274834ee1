/*
 * Window hosting the customize view model. It opens on floor painting unless the options choose
 * another type, and it sets CurrentTab to start that mode. While the window is open, the HUD is in
 * customize mode and selections are disabled. BeforeClose restores the club HUD and re-enables
 * selections.
 */
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public class GymCustomizeWindow : Window<GymCustomizeViewModel, GymCustomizeWindowOptions>
    {
        private static int delay = 0;

        public override WindowType Type => new GymCustomize();

        public override LeanTweenType? TweenType => LeanTweenType.notUsed;

        protected override bool NeedInitDealy => true;

        protected override GymCustomizeWindowOptions DefaultOptions =>
            new GymCustomizeWindowOptions() {Type = GymCustomizationType.FloorPainting};

        protected override void ParseOptions(GymCustomizeWindowOptions options)
        {
            ViewModel.CurrentTab = (int) options.Type;
        }

        protected override void Start()
        {
            base.Start();
            guiRoot.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.Customize);
            ViewModel.SetSelectionsAllowedTo(false);
        }

        public override void BeforeClose()
        {
            guiRoot.hud.ModeSelectStrategy.TryToBlatanlySetHudModeTo(HUDMode.Club);
            ViewModel.SetSelectionsAllowedTo(true);
        }
    }
}
