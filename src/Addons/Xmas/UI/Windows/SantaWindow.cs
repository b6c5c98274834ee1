using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    /// <summary>
    /// The window Santa opens when tapped; it needs no options, so it uses the plain base view model.
    /// </summary>
    public class SantaWindow : Window<WindowViewModel>
    {
        public override WindowType Type
        {
            get { return new View.UI.WindowTypes.Santa(); }
        }
    }
}
