/*
 * Window for the LegalConsent type, shown on the global UI without a tween. It hands the caller's
 * result callback to its view model. Background clicks do nothing, so the user has to pick an
 * option to close it.
 */
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Core.Legal.Views
{
    public class ConsentWindow : Window<ConsentWindowViewModel, ConsentWindowOptions>
    {
        public override WindowType Type => new LegalConsent();

        protected override ConsentWindowOptions DefaultOptions => new ConsentWindowOptions();

        public override LeanTweenType? TweenType => LeanTweenType.notUsed;

        public override bool ShowOnGlobalUi => true;

        protected override void ParseOptions(ConsentWindowOptions options)
        {
            ViewModel.Callback = options.ResultCallback;
        }
        
        public override void OnBackgroundClick()
        {
        }
    }
}
