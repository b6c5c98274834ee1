namespace GalraLio.MyGym.Core.Network.Friends
{
    /// <summary>
    /// How another player relates to this one. A player who is neither a friend nor followed is a
    /// Stranger (the default).
    /// </summary>
    public enum PlayerType
    {
        Stranger,
        Friend,
        Followee,
        Follower
    }
}
