/*
 * A daily quest that counts finished exercises of the tier held in RelatedId, on any equipment.
 * Each matching exercise is one step, and the hint opens the visitor quests window.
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
    /// Exercises of one tier (RelatedId), on any equipment.
    /// </summary>
    public class ExerciseTierDailyQuest : ExerciseBasedDailyQuest
    {
        public ExerciseTierDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        /// <summary>
        /// Used only by PerformHint, so injection must happen before a hint is asked for.
        /// </summary>
        [Inject]
        public WindowRequestSignal WindowRequestSignal { get; set; }

        public override DailyQuestType DailyQuestType => DailyQuestType.ExerciseTier;
        /// <summary>
        /// RelatedId, the tier number, is passed into the localized title.
        /// </summary>
        public override string Title => Loc.Get("dailyQuestTypeExerciseTierQuestSubTitle", RelatedId);
        public override Sprite Icon => Icons.General.AnyExercise;

        protected override void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags)
        {
            // The generator draws RelatedId from 1 to the highest tier of the level. Exercises of
            // any other tier, and a null exercise, are ignored.
            if (exercise != null && exercise.tier == RelatedId)
            {
                CompleteStep();
            }
        }

        public override QuestHintResult PerformHint()
        {
            // Dispatches the window request and always reports Ok, whether or not the window
            // opens.
            WindowRequestSignal.Dispatch(new VisitorQuests());
            return QuestHintResult.Ok;
        }
    }
}
