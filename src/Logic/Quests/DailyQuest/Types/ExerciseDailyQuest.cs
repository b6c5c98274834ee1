/*
 * A daily quest that advances one step each time a character finishes the exact exercise stored in
 * its data. It inherits the equipment quest's data and hint, and overrides only its kind, title,
 * icon and the exercise check.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    /// <summary>
    /// One exercise done a number of times. Its hint, like the equipment task's, leads to the
    /// equipment of the exercise.
    /// </summary>
    public class ExerciseDailyQuest : EquipmentDailyQuest
    {
        public ExerciseDailyQuest(DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        public override DailyQuestType DailyQuestType => DailyQuestType.Exercise;
        /// <summary>
        /// The title shows the exercise's tier and the equipment's localized name. Both fields are
        /// filled only when the generator makes an Exercise kind.
        /// </summary>
        public override string Title => Loc.Get("dailyQuestTypeExerciseQuestSubTitle", data.exercise.tier, Loc.Get(data.equipment.locNameId));
        public override Sprite Icon => GUICollections.instance.exerciseSpritesList.array[data.exercise.icon];

        protected override void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags)
        {
            // Matches by exercise id only, so the equipment, person and initiator don't matter; a
            // null exercise never counts.
            if (exercise != null && exercise.id == data.exercise.id)
            {
                CompleteStep();
            }
        }
    }
}
