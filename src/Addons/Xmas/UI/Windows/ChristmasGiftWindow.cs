/*
 * Opens the gift-unpacking window. While it is open, HUD mode selection and all HUD window openers
 * are disabled, and OnHide restores them. ParseOptions sets up the view model's counters and the
 * PlayMaker FSM's GiftMax, then sends the FSM "SetupDone". Analytics are logged last, through
 * OnWindowOpening.
 */
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasGiftWindow : Window<ChristmasGiftWindowViewModel, ChristmasGiftWindowOptions>
    {
        public PlayMakerFSM WindowFsm;

        public override WindowType Type
        {
            get { return new View.UI.WindowTypes.ChristmasGift(); }
        }

        protected override ChristmasGiftWindowOptions DefaultOptions
        {
            get
            {
                // Used when the window is opened without options: ten gifts.
                return new ChristmasGiftWindowOptions
                {
                    GiftCount = 10
                };
            }
        }

        protected override void ParseOptions(ChristmasGiftWindowOptions options)
        {
            SwitchHud(false);
            // GiftCount is assigned first, then GiftsLeft gets the same value, so the counter
            // starts full, for example "10/10".
            ViewModel.GiftsLeft = ViewModel.GiftCount = options.GiftCount;
            WindowFsm.FsmVariables.GetFsmInt("GiftMax").Value = options.GiftCount;
            WindowFsm.SendEvent("SetupDone");
            ViewModel.OnWindowOpening();
        }

        private static void SwitchHud(bool enable)
        {
            // This needs a HUD object in the scene; FindObjectOfType returns null otherwise, and
            // the call would throw. SetNone receives the inverse of enable.
            Object.FindObjectOfType<HUD>().ModeSelectStrategy.SetNone(!enable);
            foreach (HudWindowOpener btn in Object.FindObjectsOfType<HudWindowOpener>())
            {
                btn.enabled = enable;
            }
        }

        protected override void OnHide()
        {
            base.OnHide();
            SwitchHud(true);
        }
    }
}
