/*
 * Christmas greeting window with the base view model and no options of its own.
 */
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Addons.Xmas.UI.Windows
{
    public class ChristmasMerryChristmasWindow : Window<WindowViewModel>
    {
        public override WindowType Type
        {
            get { return new View.UI.WindowTypes.ChristmasMerryChristmas(); }
        }
    }
}
