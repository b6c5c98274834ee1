namespace GalraLio.MyGym.Core.Strange.Signals
{
    /// <summary>
    /// The start-up and reload steps that PerformingLoadingStep reports to the splash.
    /// </summary>
    public enum LoadingStep
    {
        LoadingScene,
        Downloading,
        Downloaded,
        Launching,
        BuildingRooms,
        Loading,
        DownloadingFriend,
        Error
    }
}
