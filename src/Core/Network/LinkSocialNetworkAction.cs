namespace GalraLio.MyGym.Core.Network
{
    /// <summary>
    /// What to do with the two saves when linking a social network already bound to another
    /// profile: keep the current one, or restore the linked one.
    /// </summary>
    public enum LinkSocialNetworkAction
    {
        Backup,
        Restore
    }
}
