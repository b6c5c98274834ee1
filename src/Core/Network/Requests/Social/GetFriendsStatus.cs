namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    /// <summary>
    /// Outcome of the friends list request; shares Ok and Error with GenericResponseStatus.
    /// </summary>
    public enum GetFriendsStatus
    {
        Ok = (int) GenericResponseStatus.Ok,
        Error = (int) GenericResponseStatus.Error,
        /// <summary>The player has no friends record yet.</summary>
        NotExists
    }
}
