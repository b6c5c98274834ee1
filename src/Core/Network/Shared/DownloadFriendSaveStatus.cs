using GalraLio.MyGym.Core.Network.Requests;

namespace GalraLio.MyGym.Core.Network.Shared
{
    /// <summary>
    /// Answer of the friend's save download; it shares its values with GenericResponseStatus, as
    /// ApiResponse reads every status through it.
    /// </summary>
    public enum DownloadFriendSaveStatus
    {
        Ok = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error
    }
}
