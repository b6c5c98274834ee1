/*
 * Defines the view model and window for a pop-up message screen. FullLinaWindow copies its options
 * into the view model: the welcome flag, the message text looked up from a localization key, and
 * whether the close button is visible. It can also switch the HUD into modal mode. The view model
 * raises a change only when a value really changes, and it compares the message text by ordinal
 * comparison.
 */
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Tutorial
{
    [Binding]
    public class FullLinaViewModel : WindowViewModel
    {
        private bool isWelcomeWindow;
        private bool closeButtonVisible;

        /// <summary>
        /// This placeholder is shown until ParseOptions sets the localized text.
        /// </summary>
        private string message = "...";

        [Binding]
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                // Ordinal comparison means only an identical string skips the notification.
                if (string.Equals(message, value, System.StringComparison.Ordinal)) {
                    return;
                }
                message = value;
                OnPropertyChanged("Message");
            }
        }

        [Binding]
        public bool IsWelcomeWindow
        {
            get
            {
                return isWelcomeWindow;
            }
            set
            {
                if (isWelcomeWindow == value) {
                    return;
                }
                isWelcomeWindow = value;
                OnPropertyChanged("IsWelcomeWindow");
            }
        }

        [Binding]
        public bool CloseButtonVisible
        {
            get
            {
                return closeButtonVisible;
            }
            set
            {
                if (closeButtonVisible == value) {
                    return;
                }
                closeButtonVisible = value;
                OnPropertyChanged("CloseButtonVisible");
            }
        }
    }

    public class FullLinaWindow : Window<FullLinaViewModel, FullLinaWindowOptions>
    {
        public override WindowType Type { get { return new WindowTypes.Welcome(); } }
        public override bool IsPopUp { get { return true; } }

        protected override FullLinaWindowOptions DefaultOptions
        {
            get
            {
                return new FullLinaWindowOptions();
            }
        }

        protected override void ParseOptions(FullLinaWindowOptions options)
        {
            ViewModel.IsWelcomeWindow = options.IsWelcomeWindow;
            // TextLocId is a localization key. The text that Loc.Get returns for it becomes the
            // message.
            ViewModel.Message = Loc.Get(options.TextLocId);
            ViewModel.CloseButtonVisible = options.ShowCloseButton;
            // Modal mode is only ever switched on here. Options without a background leave the
            // HUD's current mode as it is.
            if (options.ShowBackground) {
                guiRoot.hud.modalMode = true;
            }
        }
    }
}
