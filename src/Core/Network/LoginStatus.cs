namespace GalraLio.MyGym.Core.Network
{
    /// <summary>
    /// Outcome of a login; shares its values with GenericNetworkStatus, as the network core casts
    /// one into the other.
    /// </summary>
    public enum LoginStatus
    {
        OK = (int) GenericNetworkStatus.OK,
        NotInitialized = (int) GenericNetworkStatus.NotInitialized,
        ConnectionFailed = (int) GenericNetworkStatus.ConnectionFailed,
        InvalidResponse = (int) GenericNetworkStatus.InvalidResponse
    }
}
