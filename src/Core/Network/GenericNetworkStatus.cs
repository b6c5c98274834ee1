namespace GalraLio.MyGym.Core.Network
{
    /// <summary>
    /// Transport-level outcome of a server call. OK shares its value with every request status's
    /// Ok; failures are zero or negative, so they never meet a request-specific status (those are
    /// above OK).
    /// </summary>
    public enum GenericNetworkStatus
    {
        OK = 1,
        NotInitialized = 0,
        ConnectionFailed = -1,
        NetworkUnavailable = -2,
        InvalidRequest = -3,
        InvalidResponse = -4,
        ForbiddenInReadOnly = -5,
        OutdatedVersion = -6,
        ServerMaintenance = -7
    }
}
