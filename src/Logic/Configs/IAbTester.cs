using GalraLio.MyGym.View.UI;

namespace GalraLio.MyGym.Logic.Configs
{
    /// <summary>
    /// Which windows are under an A/B test, and the variant key of each.
    /// </summary>
    public interface IAbTester
    {
        bool IsWindowTesting(WindowType id);

        string GetWindowKey(WindowType id);
    }
}
