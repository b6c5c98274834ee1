namespace GalraLio.MyGym.Data.Quests
{
    /// <summary>
    /// What a quest objective pays: coins, experience or a resource.
    /// </summary>
    public enum QuestRewardType
    {
        Coins,
        Experience,
        Resource
    }
}
