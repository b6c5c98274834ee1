namespace GalraLio.MyGym.Data.Quests.SportQuest
{
    /// <summary>
    /// What a sport lane quest reward pays.
    /// </summary>
    public enum SportQuestRewardType
    {
        Coin,
        Fitbucks,
        Platinum,
        Experience,
        FitPoints,
        Resource
    }
}
