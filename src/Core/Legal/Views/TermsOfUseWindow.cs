/*
 * Window for the TermsOfUse type, shown on the global UI without a tween. It passes the OnAccepted
 * action from its options to the view model. Background clicks are ignored, so accepting is the
 * only way to close it.
 */
using DG.Tweening;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Core.Legal.Views
{
	public class TermsOfUseWindow : Window<TermsOfUseWindowViewModel, TermsOfUseWindowOptions>
	{
		public override WindowType Type => new TermsOfUse();

		public override LeanTweenType? TweenType => LeanTweenType.notUsed;

		public override bool ShowOnGlobalUi => true;

		protected override TermsOfUseWindowOptions DefaultOptions => new TermsOfUseWindowOptions();

		protected override void ParseOptions(TermsOfUseWindowOptions options)
		{
			ViewModel.OnTermsAccepted = options.OnAccepted;
		}
		
		public override void OnBackgroundClick()
		{
		}
	}
}
