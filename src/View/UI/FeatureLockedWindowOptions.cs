/*
 * Window options holding a coming-soon flag and a description string.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI
{
    public class FeatureLockedWindowOptions : IWindowOptions
    {
        public bool IsComingSoon { get; set; }
        public string Description { get; set; }
    }
}
