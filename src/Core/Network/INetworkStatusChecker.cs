namespace GalraLio.MyGym.Core.Network
{
    /// <summary>
    /// The game server's reachability as the last calls found it (XNetworkCore).
    /// </summary>
    public interface INetworkStatusChecker
    {
        /// <summary>
        /// The status of the last call, or NetworkUnavailable while the device has no connection.
        /// </summary>
        GenericNetworkStatus CurrentStatus { get; }

        /// <summary>
        /// The status of the last call.
        /// </summary>
        GenericNetworkStatus CachedStatus { get; }
    }
}
