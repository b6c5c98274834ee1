/*
 * Options naming the customization tab the window opens on.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Customize
{
    public class GymCustomizeWindowOptions : IWindowOptions
    {
        public GymCustomizationType Type { get; set; }
    }
}
