using System.Linq;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest
{
    /// <summary>
    /// One quest of a sport lane: sportsmen of given types to hand over for the rewards of its
    /// data. The facade pays the rewards; the quest then is force-completed and claimed.
    /// </summary>
    public class SingleSportLaneQuest :
        BaseQuestLogicWithObjectives<SingleSportLaneQuest, SportLaneQuestData, SportObjectiveLogic<SportObjectiveData>, SportObjectiveData>
    {
        public SingleSportLaneQuest(SportLaneQuestData data) : base(data)
        {
        }

        public SportQuestReward[] rewards => data.rewards;

        public string questTypeId => data.questTypeId;

        public override QuestRewards Reward => new QuestRewards(
            new CurrencyQuestRewardItem<Coins>(SumOf(SportQuestRewardType.Coin)),
            new ExpQuestRewardItem(SumOf(SportQuestRewardType.Experience)));

        public override StorableType RewardResource =>
            rewards.Where(reward => reward.rewardType == SportQuestRewardType.Resource)
                .Select(reward => reward.itemId)
                .DefaultIfEmpty(Storable.Unknown)
                .First();

        public new void AddObjective(SportObjectiveLogic<SportObjectiveData> objective)
        {
            base.AddObjective(objective);
        }

        /// <summary>
        /// Marks every objective as done, whatever the club holds (the missing sportsmen were paid
        /// for or taken away).
        /// </summary>
        public void ForceComplete()
        {
            foreach (var objective in objectives.ToList())
            {
                if (objective.GetData().iterationsDone < objective.IterationsGoal)
                    objective.CompleteSteps(objective.IterationsGoal);
            }
        }

        protected override void OnClaim()
        {
            data.isQuestClaimed = true;
        }

        private int SumOf(SportQuestRewardType type)
        {
            return rewards.Where(reward => reward.rewardType == type).Sum(reward => reward.count);
        }
    }
}
