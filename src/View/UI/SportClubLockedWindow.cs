using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Locked-feature window shown for the sport club. It only supplies its window type.
    /// </summary>
    public class SportClubLockedWindow : FeatureLockedWindow
    {
        public override WindowType Type => new SportClubLocked();
    }
}
