/*
 * Declares a callback that returns a string each time it is invoked.
 */
namespace GalraLio.MyGym.View.UI.HUD
{
    public delegate string ActiveTextDelegate();
}
