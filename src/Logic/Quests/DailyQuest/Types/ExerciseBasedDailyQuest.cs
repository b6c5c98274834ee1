/*
 * Abstract base for daily quests driven by finished exercises. It hooks
 * CharacterEndedExerciseEvent to a handler that each subclass implements to decide which exercises
 * complete a step.
 */
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Quests;
using GalraLio.MyGym.Logic.Quests.Visitor;
using Newtonsoft.Json;
using UnityEngine;
using Object = System.Object;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    public abstract class ExerciseBasedDailyQuest : DailyQuest
    {
        protected ExerciseBasedDailyQuest(Data.Quests.DailyQuest.DailyQuestData data, IQuestRewardModifier<DailyQuest>[] modifiers = null)
            : base(data, modifiers)
        {
        }

        public override void Subscribe()
        {
            CharacterEndedExerciseEvent.Event += OnCharacterEndedExerciseEvent;
        }

        /// <summary>
        /// Receives the character, equipment, exercise, initiator and flags of every finished
        /// exercise while subscribed; the subclass does the filtering.
        /// </summary>
        protected abstract void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags);

        public override void Unsubscribe()
        {
            CharacterEndedExerciseEvent.Event -= OnCharacterEndedExerciseEvent;
        }
    }
}
