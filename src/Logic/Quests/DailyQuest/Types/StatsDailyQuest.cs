using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    /// <summary>
    /// Collects points of one stat (RelatedId is the ExerciseType): every exercise anyone finishes
    /// adds the points it gives to that stat.
    /// </summary>
    public class StatsDailyQuest : ExerciseBasedDailyQuest
    {
        public StatsDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        public ExerciseType StatType => (ExerciseType) RelatedId;

        public override DailyQuestType DailyQuestType => DailyQuestType.Stats;
        public override string Title => Loc.Get("dailyQuestTypeStatsQuestSubTitle", Loc.Get("exerciseType_" + StatType));
        public override Sprite Icon => GUICollections.GetExerciseIcon(StatType);

        protected override void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags)
        {
            // A skipped Stats objective ends with no exercise.
            if (exercise != null && exercise.stats.Get(StatType) > 0)
            {
                CompleteSteps(exercise.stats.Get(StatType));
            }
        }

        /// <summary>
        /// Visitors do the exercises, so the hint opens the visitor quests.
        /// </summary>
        public override QuestHintResult PerformHint()
        {
            WindowRequestSignal.Dispatch(new VisitorQuests());
            return QuestHintResult.Ok;
        }
    }
}
