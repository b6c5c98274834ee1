using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Locked-feature window shown for the sport agency. It only supplies its window type.
    /// </summary>
    public class SportAgencyLockedWindow : FeatureLockedWindow
    {
        public override WindowType Type => new SportAgencyLocked();
    }
}
