/*
 * A daily quest in which every exercise any character finishes counts one step, with no filter.
 * Its hint opens the visitor quests window.
 */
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
    /// Any exercises, counted one by one.
    /// </summary>
    public class ExerciseTotalDailyQuest : ExerciseBasedDailyQuest
    {
        public ExerciseTotalDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.ExerciseTotal;
        /// <summary>
        /// No arguments are passed, since nothing about the goal varies but its count.
        /// </summary>
        public override string Title => Loc.Get("dailyQuestTypeExerciseTotalQuestSubTitle");
        public override Sprite Icon => Icons.General.AnyExercise;

        protected override void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags)
        {
            // Nothing is checked, not the person, equipment, initiator or even a null exercise, so
            // each ended exercise is exactly one step.
            CompleteStep();
        }

        public override QuestHintResult PerformHint()
        {
            // Always reports Ok once the window request is dispatched.
            WindowRequestSignal.Dispatch(new VisitorQuests());
            return QuestHintResult.Ok;
        }
    }
}
