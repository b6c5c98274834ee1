using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Quests.Juicer
{
    /// <summary>
    /// The order of a juice bar client: juices in amounts. Serving the order (paying the juices)
    /// completes all objectives at once; the client then drinks and the reward can be claimed.
    /// </summary>
    public class JuiceQuestLogic :
        BaseQuestLogicWithObjectives<JuiceQuestLogic, JuiceQuestData, JuiceQuestObjectiveLogic, JuiceQuestObjectiveData>
    {
        private readonly Func<Cost, JuiceQuestLogic, bool> canPayCallback;
        private readonly Action<JuiceQuestLogic> removeCallback;
        private readonly IQuestRewardModifier<JuiceQuestLogic>[] rewardModifiers = new IQuestRewardModifier<JuiceQuestLogic>[] { };

        /// <param name="canPay">Whether the player holds what the order costs.</param>
        /// <param name="remove">Takes the order away from its manager.</param>
        public JuiceQuestLogic(JuiceQuestData data, Func<Cost, JuiceQuestLogic, bool> canPay, Action<JuiceQuestLogic> remove,
            IQuestRewardModifier<JuiceQuestLogic>[] modifiers = null)
            : base(data)
        {
            canPayCallback = canPay;
            removeCallback = remove;
            if (modifiers != null)
                rewardModifiers = modifiers;
        }

        public JuiceQuestLogic(JuiceQuestData data, JuiceQuestObjectiveData[] objectives, Func<Cost, JuiceQuestLogic, bool> canPay,
            Action<JuiceQuestLogic> remove, IQuestRewardModifier<JuiceQuestLogic>[] modifiers = null)
            : this(data, canPay, remove, modifiers)
        {
            foreach (var objective in objectives)
                AddObjective(objective);
        }

        public int JuicerId => data.juicerId;

        /// <summary>
        /// The juices of the order, as a resources-only cost.
        /// </summary>
        public Cost Order
        {
            get
            {
                var cost = new Cost(Cost.CostType.ResourcesOnly, 0);
                foreach (var objective in objectives)
                    cost.AddResource(objective.Juice, objective.Amount);

                return cost;
            }
        }

        public bool CanPayOrder => canPayCallback(Order, this);

        /// <summary>
        /// The client drinks the first juice of the order.
        /// </summary>
        public int ExerciseId => objectives.Count > 0 ? objectives[0].ExerciseId : 0;

        public int ExerciseCompleteId => objectives.Count > 0 ? objectives[0].ExerciseCompleteId : 0;

        /// <summary>
        /// The client drinks every juice of the order in turn.
        /// </summary>
        public float DrinkSeconds => objectives.Sum(o => o.DrinkSeconds);

        public override QuestRewards Reward
        {
            get
            {
                var reward = base.Reward;
                foreach (var modifier in rewardModifiers)
                    reward = modifier.ApplyChangeIfNecessaryTo(this, reward);

                return reward;
            }
        }

        public void AddObjective(JuiceQuestObjectiveData objectiveData)
        {
            AddObjective(new JuiceQuestObjectiveLogic(objectiveData));
        }

        public int CountJuiceInObjectives(StorableType juiceId)
        {
            return objectives.Where(o => o.Juice == juiceId).Sum(o => o.Amount);
        }

        public void CompleteAllObjectives()
        {
            foreach (var objective in objectives.ToList())
            {
                if (!objective.Completed)
                    objective.CompleteSteps(objective.IterationsLeft);
            }
        }

        /// <summary>
        /// A client who waited too long leaves with the order.
        /// </summary>
        protected override void OnTimeRunOut()
        {
            base.OnTimeRunOut();
            removeCallback(this);
        }
    }
}
