namespace GalraLio.MyGym.Logic.Rewards
{
    /// <summary>
    /// What a Reward gives.
    /// </summary>
    public enum RewardType
    {
        Currency,
        Exp,
        Resources,
        Style
    }
}
