/*
 * Declares static events for character birth, death, room changes, type changes, movement,
 * selection and pending exercises, shared between the person logic and its listeners. Each class
 * derives from StaticEvent with its nested Delegate type followed by the argument types. The
 * delegate's parameters match those type arguments in the same order, so raising an event supplies
 * exactly those values. The classes declare nothing beyond the delegate; subscribing and raising
 * come from StaticEvent.
 */
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using System;
using GalraLio.MyGym.Logic.Estate;

namespace GalraLio.MyGym.Logic.Persons.Events
{
	// Birth of Character       --= Hiring of Trainer
	public class CharacterBirthEvent : StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>
	{
		public delegate void Delegate(Person person, bool restored, CharacterDestination spawnDestination);
	}
	// Death of Character       --= Firing of Trainer
	public class CharacterDeathEvent : StaticEvent<CharacterDeathEvent.Delegate, int>
	{
		/// <summary>
		/// Death carries only an int id, not a Person, unlike most other events here.
		/// </summary>
		public delegate void Delegate(int id);
	}
	// Character entered room   --= Trainer entered the Sport Club/Juice Bar
	public class CharacterEnteredRoomEvent : StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>
	{
		public delegate void Delegate(Person person);
	}
	// Character leaving room   --= Trainer leaving Sport Club/Juice Bar
	public class CharacterLeavingRoomEvent : StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>
	{
		public delegate void Delegate(Person person, bool kicked);
	}
	// Character sentenced      --= Trainer fired
	public class CharacterSentencedEvent : StaticEvent<CharacterSentencedEvent.Delegate, Person>
	{
		public delegate void Delegate(Person person);
	}
	// Character type changed
	public class CharacterTypeChangedEvent : StaticEvent<CharacterTypeChangedEvent.Delegate, Person>
	{
		public delegate void Delegate(Person person);
	}
	// Character transfer
	public class CharacterTransferEvent : StaticEvent<CharacterTransferEvent.Delegate, Person, RoomType>
	{
		/// <summary>
		/// The parameter is named roomName but carries a RoomType value.
		/// </summary>
		public delegate void Delegate(Person person, RoomType roomName);
	}
	// Move Character           --= Move Trainer
		public class MoveCharacterEvent : StaticEvent<MoveCharacterEvent.Delegate, Person, CharacterDestination, IMovementSettingsInfo, Action<int, MovementResult>>
	{
		/// <summary>
		/// The event carries the onComplete callback from the raiser to the listener, typed as
		/// Action with an int and a MovementResult.
		/// </summary>
		public delegate void Delegate(Person person, CharacterDestination destination, IMovementSettingsInfo movementSettingsInfo, Action<int, MovementResult> onComplete);
	}
	// Stop Character           --= Stop Trainer
	public class StopCharacterEvent : StaticEvent<StopCharacterEvent.Delegate, Person>
	{
		public delegate void Delegate(Person person);
	}
	// Teleport Character
	public class TeleportCharacterEvent : StaticEvent<TeleportCharacterEvent.Delegate, Person, CharacterDestination>
	{
		public delegate void Delegate(Person person, CharacterDestination destination);
	}
	// Move Character Change Mode
    public class ChangeCharacterMovementModeEvent : StaticEvent<ChangeCharacterMovementModeEvent.Delegate, Person, MovementMode>
	{
		public delegate void Delegate(Person person, MovementMode mode);
	}
	/// <summary>
	/// selected and focus are separate flags, given in the same order as the two bool type
	/// arguments.
	/// </summary>
	public class SetSelectionEvent : StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>
	{
		public delegate void Delegate(Person person, bool selected, bool focus);
	}
	/// <summary>
	/// The three pending-exercise events all take the Person: schedule also takes the Equipment,
	/// exercise, ExerciseInitiator and duration, switch takes only the exercise and duration, and
	/// cancel takes the Equipment.
	/// </summary>
	public class CharacterSchedulePendingExerciseEvent: StaticEvent<CharacterSchedulePendingExerciseEvent.Delegate, Person, Equipment, Data.Exercise, ExerciseInitiator, TimeSpan>
	{
		public delegate void Delegate(Person person, Equipment equipment, Data.Exercise exercise, ExerciseInitiator initiator, TimeSpan duration);
	}
	public class CharacterSwitchPendingExerciseEvent: StaticEvent<CharacterSwitchPendingExerciseEvent.Delegate, Person, Data.Exercise, TimeSpan>
	{
		public delegate void Delegate(Person person, Data.Exercise exercise, TimeSpan duration);
	}
	public class CharacterCancelPendingExerciseEvent: StaticEvent<CharacterCancelPendingExerciseEvent.Delegate, Person, Equipment>
	{
		public delegate void Delegate(Person person, Equipment equipment);
	}
}
