using System;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Logic.Persons.Events
{
	public class CharacterStateChangedEvent : StaticEvent<CharacterStateChangedEvent.Delegate, Person, PersonState, PersonState>
	{
		public delegate void Delegate(Person person, PersonState oldState, PersonState newState);
	}

	/// <summary>
	/// A person could not turn into another kind of person in another room (newRoom), e.g. a
	/// visitor who should become a sportsman while the sport club is full.
	/// </summary>
	public class CharacterCannotTransferEvent : StaticEvent<CharacterCannotTransferEvent.Delegate, Person, string, Type>
	{
		public delegate void Delegate(Person person, string newRoom, Type newPersonType);
	}

	/// <summary>
	/// A person's looks changed (e.g. his body type as his quest goes on).
	/// </summary>
	public class CharacterAppearanceChangedEvent : StaticEvent<CharacterAppearanceChangedEvent.Delegate, Person>
	{
		public delegate void Delegate(Person person);
	}

	/// <summary>
	/// A person (a trainer) gained experience.
	/// </summary>
	public class CharacterExperienceUpdatedEvent : StaticEvent<CharacterExperienceUpdatedEvent.Delegate, Person, int>
	{
		public delegate void Delegate(Person person, int experience);
	}

	/// <summary>
	/// A person (a trainer) reached a new level.
	/// </summary>
	public class CharacterLevelUpEvent : StaticEvent<CharacterLevelUpEvent.Delegate, Person, int>
	{
		public delegate void Delegate(Person person, int newLevel);
	}

	/// <summary>
	/// A person turns to look at a destination.
	/// </summary>
	public class CharacterLookAtEvent : StaticEvent<CharacterLookAtEvent.Delegate, Person, CharacterDestination>
	{
		public delegate void Delegate(Person person, CharacterDestination destination);
	}

	/// <summary>
	/// A sportsman's training made him another type of sportsman.
	/// </summary>
	public class SportsmanTypeChangedEvent : StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>
	{
		public delegate void Delegate(PersonSportsman sportsman, SportsmanType newType);
	}

	/// <summary>
	/// The social emotes a person plays when idle.
	/// </summary>
	public enum AnimationSocial
	{
		Greeting,
		Dialog_Random
	}

	/// <summary>
	/// A person plays an emote loops times (-1: until stopped); stopMovement makes him stand
	/// still for it.
	/// </summary>
	public class PlayEmoteAnimationEvent : StaticEvent<PlayEmoteAnimationEvent.Delegate, Person, AnimationSocial, int, bool>
	{
		public delegate void Delegate(Person person, AnimationSocial emote, int loops, bool stopMovement);

		public static void Send(Person person, AnimationSocial emote, int loops)
		{
			Send(person, emote, loops, true);
		}
	}
}
