using System;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// Presenter of the sport lane quests: the lane window claims quests through it (offering to
    /// pay for missing sportsmen), finishes the cooldown, and follows the lane through LaneUpdated.
    /// </summary>
    public class SportLaneQuestPresenter : BasePresenter<SportLaneQuestPresenter, SportLaneQuestLogic>
    {
        /// <summary>
        /// Seconds the sequence reward stays shown once the next cooldown has given it.
        /// </summary>
        private const float SequenceRewardShowSeconds = 2f;

        /// <summary>
        /// The lane's quests, state or sequence reward changed.
        /// </summary>
        public event Action LaneUpdated;

        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        protected override void Start()
        {
            base.Start();
            logic.onQuestsUpdated += OnQuestsUpdated;
        }

        protected override void OnDestroy()
        {
            if (logic != null)
                logic.onQuestsUpdated -= OnQuestsUpdated;

            base.OnDestroy();
        }

        /// <summary>
        /// Claims quest questIndex of the current lane. When sportsmen are missing the player is
        /// offered to pay for them and the claim is made again with them covered; when the
        /// storage has no room for the rewards the storage window opens.
        /// </summary>
        public void Claim(int questIndex)
        {
            try
            {
                logic.Claim(questIndex, null);
            }
            catch (NeedMoreSportsmensException)
            {
                var quest = logic.CurrentLaneQuest.GetQuest(questIndex);
                var shortage = quest.Objectives
                    .Where(objective => objective.IterationsGoal > objective.IterationsDone)
                    .Select(objective => new SportsmanCostUnit
                    {
                        sportsmanType = objective.sportsmanType,
                        count = objective.IterationsGoal - objective.IterationsDone
                    })
                    .ToArray();

                EvaluateSportsmenPurchase(shortage,
                    cost => logic.Claim(questIndex, shortage),
                    cost => WindowWithOptionsRequest.Dispatch(new Bank(), new BankWindowOptions { Currency = CurrencyType.FitBucks }),
                    null);
            }
            catch (NeedMoreStorageException)
            {
                WindowRequestSignal.Dispatch(new Storage());
            }
        }

        public bool FinishCooldown()
        {
            return logic.FinishCooldownStateIfCan();
        }

        /// <summary>
        /// The sequence reward is being taken; it is gone after the given seconds (UpdateReward).
        /// </summary>
        public void TakeRewardFX(float seconds)
        {
            LaneUpdated?.Invoke();
        }

        public void UpdateReward()
        {
            LaneUpdated?.Invoke();
        }

        /// <summary>
        /// A cooldown that starts after a fully claimed lane has paid the sequence reward, which
        /// is then shown for a moment and removed.
        /// </summary>
        private void OnQuestsUpdated()
        {
            if (logic.SequenceReward != null && logic.CurrentLaneQuest.State == LaneQuestState.WaitForNewQuests)
                logic.DestroyRewardInSeconds(SequenceRewardShowSeconds);

            LaneUpdated?.Invoke();
        }
    }
}
