/*
 * Declares a lookup from a window type to its Window prefab.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows
{
    public interface IWindowPrefabProvider
    {
        Window GetWindowById(WindowType id);
    }
}
