using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Manager
{
    /// <summary>
    /// One state of the lane quest manager (tutorial, collecting progress, cooldown). A state is
    /// started with the save model the previous state left, builds the lane from it, and reports
    /// through onStateCompleted when the manager should move on.
    /// </summary>
    public abstract class LaneQuestManagerState
    {
        /// <summary>
        /// Ids of the quests of a lane, given in the order of their rewards, smallest first.
        /// </summary>
        protected static readonly string[] QuestTypeIds = { "Bronze", "Silver", "Gold", "Platinum", "Diamond" };

        private readonly List<Coroutine> coroutines = new List<Coroutine>();

        public readonly UnityEvent onStateCompleted = new UnityEvent();

        public readonly UnityEvent onQuestLogicUpdated = new UnityEvent();

        [Inject] public IInjectionBinder Binder { get; set; }
        [Inject] public ICoroutineProvider Coroutiner { get; set; }
        [Inject] public SportLaneQuestLogic SportLaneQuestLogic { get; set; }
        [Inject] public QuestClaimed<SingleSportLaneQuest, SportLaneQuestData> QuestClaimed { get; set; }

        public LaneQuestLogic LaneQuestLogic { get; protected set; }

        public LaneQuestSaveModel persistentData { get; protected set; }

        /// <summary>
        /// The timed process the player may skip in this state, if any.
        /// </summary>
        public virtual ISkippable Skippable => null;

        public abstract string DebugStateName { get; }

        /// <summary>
        /// Called once after injection: the state starts with an empty lane.
        /// </summary>
        public virtual void Prepare()
        {
            LaneQuestLogic = new LaneQuestLogic();
        }

        /// <summary>
        /// The states call this once they have built a fresh lane: listeners redraw it.
        /// </summary>
        public virtual void Start(LaneQuestSaveModel oldData)
        {
            onQuestLogicUpdated.Invoke();
        }

        public virtual void Release()
        {
            StopAllCoroutines();
        }

        public virtual void FastForwardTimer(float totalSeconds)
        {
            persistentData?.questStateTimer?.FastForward(totalSeconds);
        }

        /// <summary>
        /// Builds the lane from the save model: one quest per quest data, with the objectives
        /// saved at the same index.
        /// </summary>
        protected virtual void LoadQuestFromPersistent()
        {
            var timer = persistentData.questStateTimer;
            var lane = new LaneQuestLogic
            {
                CurrentStateTimer = timer != null && timer.SecondsToFinish > 0f ? timer : null,
                State = persistentData.questState,
                IsLastProgressAccumulationFailed = persistentData.isLastProgressAccumulationFailed,
            };

            var questDatas = persistentData.questDatas ?? new SportLaneQuestData[0];
            for (int i = 0; i < questDatas.Length; i++)
            {
                var quest = new SingleSportLaneQuest(questDatas[i]);
                var objectiveDatas = persistentData.objectiveDatas != null && i < persistentData.objectiveDatas.Length
                    ? persistentData.objectiveDatas[i]
                    : new SportObjectiveData[0];

                foreach (var objectiveData in objectiveDatas)
                    quest.AddObjective(new SportObjectiveLogic<SportObjectiveData>(objectiveData, SportLaneQuestLogic.GetIterationsDone));

                Binder.injector.Inject(quest, false);
                lane.AddQuest(quest);
            }

            LaneQuestLogic = lane;
        }

        /// <summary>
        /// The rewards of a quest follow the value of the sportsmen asked for: their coin worth in
        /// coins, their bucks worth in experience, and one platinum per sportsman.
        /// </summary>
        protected SportLaneQuestData GenerateQuestDataFromObjectives(List<SportObjectiveData> objectives)
        {
            var sportsmen = DataTables.instance.sportsmen;
            int coins = 0, experience = 0, platinum = 0;
            foreach (var objective in objectives)
            {
                if (sportsmen.TryGetValue(objective.sportsmanType, out var sportsman))
                {
                    coins += objective.iterationsGoal * sportsman.coins;
                    experience += objective.iterationsGoal * sportsman.bucks;
                }

                platinum += objective.iterationsGoal;
            }

            return new SportLaneQuestData
            {
                rewards = new[]
                {
                    new SportQuestReward { rewardType = SportQuestRewardType.Coin, count = coins },
                    new SportQuestReward { rewardType = SportQuestRewardType.Platinum, count = platinum },
                    new SportQuestReward { rewardType = SportQuestRewardType.Experience, count = experience },
                }.Where(reward => reward.count > 0).ToArray()
            };
        }

        protected void StartCoroutine(IEnumerator routine)
        {
            coroutines.Add(Coroutiner.StartCoroutine(routine));
        }

        protected void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines)
            {
                if (coroutine != null)
                    Coroutiner.StopCoroutine(coroutine);
            }

            coroutines.Clear();
        }
    }
}
