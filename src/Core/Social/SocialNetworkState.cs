namespace GalraLio.MyGym.Core.Social
{
    /// <summary>
    /// Sign-in state of one social network: not initialized yet, signed out, linking with the game
    /// server, signed in, or signed in and linked (synced) with the server profile.
    /// </summary>
    public enum SocialNetworkState
    {
        Unitialized,
        LoggedOut,
        Syncing,
        LoggedIn,
        LoggedInAndSynced
    }
}
