/*
 * Shows the result of an in-app purchase. When its options carry an Item, it reports the completed
 * transaction to the view model; otherwise it waits for the transaction to end. Background clicks
 * close it only while the view model allows closing.
 */
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI.Windows
{
	public class InAppSuccessfulWindow : Window<InAppSuccessfulWindowViewModel, InAppWindowOptions>
	{
	    public override WindowType Type
		{
		    get { return new InApp(); }
		}

		protected override InAppWindowOptions DefaultOptions
		{
			get { return new InAppWindowOptions(); }
		}

		protected override void ParseOptions(InAppWindowOptions options)
		{
            // The default options have a null Item, so opening with defaults takes the waiting
            // path.
            if(options.Item!=null)
				ViewModel.OnTransactionComplete(options.Item);
			else
				ViewModel.WaitForTransactionEnd();
		}

		public override void OnBackgroundClick()
		{
			if (ViewModel.ClosingAllowed)
				base.OnBackgroundClick();
		}
	}
}
