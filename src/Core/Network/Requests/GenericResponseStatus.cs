namespace GalraLio.MyGym.Core.Network.Requests
{
    /// <summary>
    /// Outcome of a request that has no statuses of its own. Every request status enum starts
    /// with these two values; its own values follow them.
    /// </summary>
    public enum GenericResponseStatus
    {
        Ok = (int) GenericNetworkStatus.OK,
        Error = Ok + 1
    }
}
