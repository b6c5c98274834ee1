namespace GalraLio.MyGym.Core.Social
{
    /// <summary>
    /// The social networks a player can sign in with. The name travels to the server in the
    /// social routes, so it must match what the server expects. Error marks an empty record.
    /// </summary>
    public enum SocialNetworkType
    {
        Facebook,
        GooglePlay,
        GameCenter,
        Error
    }
}
