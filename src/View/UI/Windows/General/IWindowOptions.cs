namespace GalraLio.MyGym.View.UI.Windows.General
{
    /// <summary>
    /// What a caller hands to a window when it asks for it; each window reads its own options class.
    /// </summary>
    public interface IWindowOptions
    {
    }
}
