namespace GalraLio.MyGym.Data.Quests.DailyQuest
{
    /// <summary>
    /// Kind of a daily task. DailyQuest is the backpack task that counts the other tasks claimed.
    /// </summary>
    public enum DailyQuestType
    {
        Stats,
        Exercise,
        ExerciseTier,
        ExerciseTotal,
        Equipment,
        VisitorQuest,
        DailyQuest,
        ClaimDailyReward,
        VideoAd,
        BuyEquip
    }
}
