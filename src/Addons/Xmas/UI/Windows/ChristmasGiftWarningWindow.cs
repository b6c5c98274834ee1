/*
 * Warning window that forwards the reason from its options to the view model, which turns it into
 * localized text.
 */
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasGiftWarningWindow : Window<ChristmasGiftWarningWindowViewModel, ChristmasGiftWarningWindowOptions>
    {
        public override WindowType Type
        {
            get { return new View.UI.WindowTypes.ChristmasGiftsWarning(); }
        }

        protected override ChristmasGiftWarningWindowOptions DefaultOptions
        {
            get { return new ChristmasGiftWarningWindowOptions(); }
        }

        protected override void ParseOptions(ChristmasGiftWarningWindowOptions options)
        {
            // The default options leave Reason at the enum's default value.
            ViewModel.Reason = options.Reason;
        }
    }
}
