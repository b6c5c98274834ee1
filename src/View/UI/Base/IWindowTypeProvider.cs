/*
 * Exposes the WindowType that identifies a window.
 */
namespace GalraLio.MyGym.View.UI.Base
{
    public interface IWindowTypeProvider
    {
        WindowType Type { get; }
    }
}
