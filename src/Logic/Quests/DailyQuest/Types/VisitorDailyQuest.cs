/*
 * A daily quest that advances one step per TrainVisitor static event. Subscribe and Unsubscribe
 * add and remove the handler and must be paired: the static event keeps a reference to every
 * subscribed quest, which keeps it alive and counting until it is removed.
 */
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    /// <summary>
    /// Visitor quests claimed, counted through the static event sent when a trained visitor
    /// leaves.
    /// </summary>
    public class VisitorDailyQuest : DailyQuest
    {
        public VisitorDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.VisitorQuest;
        public override string Title => Loc.Get("dailyQuestTypeVisitorQuestQuestSubTitle");
        public override Sprite Icon => Icons.GlobalView.NewClient;

        public override void Subscribe()
        {
            // The event is static, so every subscribed quest instance receives every event.
            StaticEvent<TrainVisitor.Delegate>.Event += OnTrainVisitor;
        }

        public override void Unsubscribe()
        {
            StaticEvent<TrainVisitor.Delegate>.Event -= OnTrainVisitor;
        }

        private void OnTrainVisitor()
        {
            // Each event is one step, whichever visitor caused it.
            CompleteStep();
        }

        public override QuestHintResult PerformHint()
        {
            // Opens the visitor quests window and always reports Ok.
            WindowRequestSignal.Dispatch(new VisitorQuests());
            return QuestHintResult.Ok;
        }
    }
}
