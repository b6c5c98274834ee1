using GalraLio.MyGym.Core.Network.Requests;

namespace GalraLio.MyGym.Core.Network
{
    // Request-specific outcomes. Each shares Ok and Error with GenericResponseStatus, as
    // ApiResponse reads every status through it; the request's own values follow.

    public enum PurchaseVerificationStatus
    {
        OK = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error,
        /// <summary>The store receipt was checked and rejected.</summary>
        VerificationFailed,
        /// <summary>The server could not check the receipt.</summary>
        CannotPerformVerification
    }

    public enum GetProfileDataStatus
    {
        Ok = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error,
        NotFound,
        InvalidResponse
    }

    public enum SendProfileDataStatus
    {
        Ok = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error,
        NotFound,
        Conflict
    }

    public enum SendFriendsStatus
    {
        Ok = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error,
        Conflict,
        AnotherIDUsed
    }

    public enum GetLeaderboardStatus
    {
        Ok = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error,
        NoSocialProfile
    }
}
