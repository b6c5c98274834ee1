namespace GalraLio.MyGym.Logic.Quests
{
    /// <summary>
    /// One entry of a quest reward (coins, experience, a resource...). Entries that may be combined
    /// are merged into one when a reward is built.
    /// </summary>
    public interface IQuestRewardItem
    {
        bool MayBeCombinedWith(IQuestRewardItem another);

        IQuestRewardItem CombineWith(IQuestRewardItem another);
    }
}
