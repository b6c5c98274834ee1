using System;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Estate;

namespace GalraLio.MyGym.Logic.Persons.Events
{
	/// <summary>
	/// A person started an exercise on an equipment; the animation runs at animationSpeed.
	/// </summary>
	public class CharacterStartExerciseEvent : StaticEvent<CharacterStartExerciseEvent.Delegate, Person, Equipment, Exercise, ExerciseInitiator, TimeSpan, ExerciseFlags, float>
	{
		public delegate void Delegate(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, TimeSpan duration, ExerciseFlags flags, float animationSpeed);
	}

	/// <summary>
	/// A person switched to another exercise on the same equipment.
	/// </summary>
	public class CharacterSwitchExerciseEvent : StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>
	{
		public delegate void Delegate(Person person, Exercise exercise, float animationSpeed);
	}

	/// <summary>
	/// Sent just before a person's exercise ends, while he is still in his workout state.
	/// </summary>
	public class CharacterFinishingExerciseEvent : StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, ExerciseInitiator, ExerciseFlags>
	{
		public delegate void Delegate(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags);
	}

	/// <summary>
	/// A person's exercise ended (equipment is null for an exercise skipped before it started).
	/// </summary>
	public class CharacterEndedExerciseEvent : StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, ExerciseInitiator, ExerciseFlags>
	{
		public delegate void Delegate(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags);
	}

	/// <summary>
	/// A person would not do an exercise on an equipment.
	/// </summary>
	public class CharacterRefusedExerciseEvent : StaticEvent<CharacterRefusedExerciseEvent.Delegate, Person, Equipment, Exercise>
	{
		public delegate void Delegate(Person person, Equipment equipment, Exercise exercise);
	}
}
