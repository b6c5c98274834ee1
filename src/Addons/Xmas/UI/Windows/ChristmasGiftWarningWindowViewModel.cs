/*
 * View model that maps a warning reason to the localized text the UI binds to.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    [UnityWeld.Binding.Binding]
    public class ChristmasGiftWarningWindowViewModel : WindowViewModel
    {
        private WarningReason reason;
        private string text;

        [UnityWeld.Binding.Binding]
        public string Text
        {
            get { return text; }
            set
            {
                if (string.Equals(text, value))
                {
                    return;
                }

                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public WarningReason Reason
        {
            get { return reason; }
            // Unlike the other setters, this one has no equality guard, so every assignment
            // rebuilds Text.
            set
            {
                reason = value;

                // A reason not listed below leaves the text empty.
                var newText = string.Empty;
                switch (value)
                {
                    case WarningReason.NotYetTimeToUnpack:
                        newText = Loc.Get("XmasNotYetTimeToUnpack");
                        break;
                    case WarningReason.AlreadyGivenToThisFriend:
                        newText = Loc.Get("XmasAlreadyGivenGiftToThisFriendToday");
                        break;
                    case WarningReason.EverythingIsUnpacked:
                        newText = Loc.Get("XmasAlreadyUnpackedEveryGift");
                        break;
                }

                // Assigning through the Text property raises its change notification, but only
                // when the text actually differs.
                Text = newText;
            }
        }
    }
}
