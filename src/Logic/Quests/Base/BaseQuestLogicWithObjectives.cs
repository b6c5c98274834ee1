/*
 * Counts a quest's progress from a list of objective logics: the goal is the number of objectives,
 * and the done count is how many of them report Completed. AddObjective wires each objective's
 * completion callback back to this quest. When an objective completes, CompleteStep runs the base
 * completion check, and afterwards that objective is recorded as the last one completed. Rewards
 * are the summed coin and experience rewards of all objectives.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Logic.Currencies;
using static System.Math;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    public abstract class BaseQuestLogicWithObjectives<TLogic, TData, TObjectiveLogic, TObjectiveData> : BaseQuestLogic<TLogic, TData>
        where TLogic : BaseQuestLogic<TLogic, TData>
        where TData : BaseQuestData
        where TObjectiveLogic : BaseQuestObjectiveLogic<TObjectiveData>
        where TObjectiveData : BaseQuestObjectiveData
    {
        protected List<TObjectiveLogic> objectives = new List<TObjectiveLogic>();
        private TObjectiveLogic lastCompletedObjective;
        
        protected BaseQuestLogicWithObjectives(TData data) : base(data)
        {
        }

        public override QuestRewards Reward
            => new QuestRewards(GetBaseCoinsReward(), GetBaseExperienceReward());

        public override int IterationsGoal => ObjectivesCount;
        
        public override int IterationsDone => ObjectivesCompleted;

        public int ObjectivesCount => objectives.Count;

        public int ObjectivesCompleted => objectives.Count(o => o.Completed);

        public List<TObjectiveLogic> Objectives => objectives;

        public TObjectiveLogic CurrentObjective => objectives.FirstOrDefault(o => !o.Completed);
        
        /// <summary>
        /// Before any objective has completed through the callback, for example after loading, this
        /// falls back to the first objective when the whole quest is complete, and to null
        /// otherwise.
        /// </summary>
        public TObjectiveLogic LastCompletedObjective => lastCompletedObjective ?? (Completed ? Objectives[0] : null);

        public bool ShouldBecomeSportsman
        {
            get { return data.shouldBecomeSportsman; }
            set { data.shouldBecomeSportsman = value; }
        }

        public void OnObjectiveCompleted(BaseQuestObjectiveLogic<TObjectiveData> quest)
        {
            // CompleteStep runs before the record is updated, so QuestCompleted listeners still
            // see the previously completed objective.
            CompleteStep();

            lastCompletedObjective = (TObjectiveLogic) quest;
        }

        protected void AddObjective(TObjectiveLogic objective)
        {
            objective.OnObjectiveCompletedCallback = OnObjectiveCompleted;
            objectives.Add(objective);
        }

        
        protected IQuestRewardItem GetBaseCoinsReward()
        {
            // Objectives worth 10 and 15 coins yield a single Coins item of 25.
            var coins = objectives.Sum(o => o.CoinsReward);
            return new CurrencyQuestRewardItem<Coins>(new Coins(coins));
        }
        
        protected IQuestRewardItem GetBaseExperienceReward()
        {
            var exp = objectives.Sum(o => o.ExperienceReward);
            return new ExpQuestRewardItem(exp);
        }
    }
}
