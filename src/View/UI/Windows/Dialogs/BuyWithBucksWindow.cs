/*
 * Pop-up dialog offering to cover a currency shortage with bucks. It leaves other windows open
 * when shown or hidden, and copies the shortage, the bucks amount, the cancel-button flag and the
 * confirm and cancel callbacks into its view model.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public class BuyWithBucksWindow : Window<BuyWithBucksWindowViewModel, BuyWithBucksWindowOptions>
    {
        public override WindowType Type => new WindowTypes.BuyWithBucks();

        public override bool IsPopUp => true;

        public override bool CloseAllOnHide => false;

        public override bool CloseAllOnShow => false;

        protected override BuyWithBucksWindowOptions DefaultOptions => new BuyWithBucksWindowOptions();

        protected override void ParseOptions(BuyWithBucksWindowOptions options)
        {
            // The shortage list is wrapped as a price view model, so the dialog displays what is
            // missing.
            ViewModel.Price = new ItemPriceViewModel(options.Shortage);
            ViewModel.OnCancel = options.OnCancel;
            ViewModel.OnConfirm = options.OnConfirm;
            ViewModel.ShowCancel = options.ShowCancel;
            ViewModel.FitBucksAmount = options.FitBucksAmount;
        }
    }
}
