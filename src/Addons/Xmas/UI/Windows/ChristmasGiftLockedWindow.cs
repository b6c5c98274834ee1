/*
 * Window that shows why Christmas gifts are locked, configured from options that carry a time
 * lock, a level lock, or both.
 */
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasGiftLockedWindow : Window<ChristmasGiftLockedViewModel, ChristmasGiftLockedWindowOptions>
    {
        public override WindowType Type
        {
            get { return new View.UI.WindowTypes.ChristmasGiftsLocked(); }
        }

        protected override ChristmasGiftLockedWindowOptions DefaultOptions
        {
            get { return new ChristmasGiftLockedWindowOptions(); }
        }

        protected override void ParseOptions(ChristmasGiftLockedWindowOptions options)
        {
            // When both locks are set, the level branch runs second and overwrites the flags, so
            // the level message wins. For example, TimeLock plus LevelLock 6 ends with
            // ShowLockedByLevel true and ShowTimer false. With neither lock set, the view model is
            // left untouched.
            if (options.TimeLock != null)
            {
                ViewModel.ShowTimer = true;
                ViewModel.ShowLockedByLevel = false;
                ViewModel.StartTime = options.TimeLock.Value;
            }

            if (options.LevelLock != null)
            {
                ViewModel.UnlockLevel = options.LevelLock.Value;
                ViewModel.ShowLockedByLevel = true;
                ViewModel.ShowTimer = false;
            }
        }
    }
}
