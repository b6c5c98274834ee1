namespace GalraLio.MyGym.Core.Advertisements
{
    /// <summary>
    /// Tells app-wide services (ads) whether a tutorial is being played.
    /// </summary>
    public interface ITutorialStateProvider
    {
        bool IsAnyTutorialRunning { get; }
    }
}
