/*
 * Locked-feature window that only reports the JuiceBarLocked window type.
 */
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.View.UI
{
    public class JuiceBarLockedWindow : FeatureLockedWindow
    {
        public override WindowType Type => new JuiceBarLocked();
    }
}
