using GalraLio.MyGym.Logic.Quests.Base;

namespace GalraLio.MyGym.Logic.Quests
{
    /// <summary>
    /// Changes the reward of a quest of type T when it applies to it (a bonus, a booster...);
    /// otherwise gives the reward back unchanged.
    /// </summary>
    public interface IQuestRewardModifier<T>
    {
        QuestRewards ApplyChangeIfNecessaryTo(T quest, QuestRewards rewards);
    }
}
