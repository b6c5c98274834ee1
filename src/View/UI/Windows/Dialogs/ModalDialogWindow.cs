/*
 * Shows the modal dialog as a pop-up that leaves other windows open. It copies the options into
 * the view model, and if the window closes without a choice, it treats the close as a cancel.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public class ModalDialogWindow : Window<ModalDialogViewModel, ModalDialogOptions>
    {
        public override WindowType Type => new WindowTypes.ModalDialog();
        public override bool IsPopUp => true;
        public override bool CloseAllOnHide => false;
        public override bool CloseAllOnShow => false;
        protected override ModalDialogOptions DefaultOptions => new ModalDialogOptions()
        {
            Request = DialogRequest.Default
        };

        protected override void ParseOptions(ModalDialogOptions options)
        {
            ViewModel.Request = options.Request;
            ViewModel.OnConfirm = options.OnConfirm;
            // OnCancel is taken from the options only for dialogs that show a cancel button;
            // otherwise the view model keeps whatever callback it already held.
            if (options.Request.ShowCancel)
            {
                ViewModel.OnCancel = options.OnCancel;
            }
        }

        public override void BeforeClose()
        {
            if (!ViewModel.ActionChosen)
            {
                ViewModel.OnCancel?.Invoke();
            }
        }
    }
}
