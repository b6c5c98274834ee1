using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Persons.Tasks;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// A member of the sport club. The player trains him on the sport equipment (a sport exercise
	/// turns one type of sportsman into another) and sells him through the sport agency.
	/// </summary>
	public class PersonSportsman : Person
	{
		private static readonly string sportsmanSpawnRoomZoneName = "sportsman_spawn";
		private static readonly string sportsmanDespawnRoomZoneName = "sportsman_despawn";
		private static readonly string sportsmanLobbyRoomZoneName = "sportsman_lobby";
		private static readonly string sportsmanIdleZoneName = CharacterDestination.wholeRoom;

		protected new PersonSportsmanData data
		{
			get { return (PersonSportsmanData) base.data; }
		}

		public SportsmanType sportsmanType { get { return data.sportsmanType; } }

		/// <summary>
		/// The type he is, or the one his running training makes him.
		/// </summary>
		public SportsmanType currentOrNextSportsmanType { get { return data.currentOrNextSportsmanType; } }

		public override string spawnRoomZoneName { get { return sportsmanSpawnRoomZoneName; } }
		public override string despawnRoomZoneName { get { return sportsmanDespawnRoomZoneName; } }
		public override string lobbyRoomZoneName { get { return sportsmanLobbyRoomZoneName; } }
		public override string idleZoneName { get { return sportsmanIdleZoneName; } }

		public PersonSportsman(PersonSportsmanData personData) : base(personData)
		{
		}

		public PersonSportsman(PersonSportsmanData personData, PersonVisitor convertFrom) : base(personData, convertFrom)
		{
		}

		public static Person Instantiate(PersonData personData, bool strict)
		{
			if (personData.GetType() == typeof(PersonSportsmanData))
				return new PersonSportsman((PersonSportsmanData) personData);

			return null;
		}

		/// <summary>
		/// Starts the training of the sport exercise on the equipment; when it ends he is of the
		/// type it trains to.
		/// </summary>
		public bool TryToUseEquipment(Equipment equipment, Exercise exercise, SportExercise sportExercise)
		{
			SportsmanType? previous = data.trainToType;
			data.trainToType = sportExercise.trainTo;

			if (TryToUseEquipment(equipment, exercise, ExerciseInitiator.Player, sportExercise.duration))
				return true;

			data.trainToType = previous;
			return false;
		}

		public override bool CanUseEquipment(Equipment equipment, int tier)
		{
			return CanUseEquipment(equipment);
		}

		public override bool CanUseEquipment(Equipment equipment)
		{
			return equipment.roomName == roomType && equipment.meetsLevelRequirement;
		}

		public override void OnStateChanged(PersonState oldState, PersonState newState)
		{
			base.OnStateChanged(oldState, newState);

			if (newState != PersonState.Idle)
				PersonManager.DeselectCharacterIfSelectedRequest(id);

			if (newState == PersonState.ExerciseComplete && data.trainToType != null)
			{
				SportsmanType newType = data.trainToType.Value;
				data.trainToType = null;
				if (newType != data.sportsmanType)
				{
					data.sportsmanType = newType;
					SportsmanTypeChangedEvent.Send(this, newType);
					CharacterTypeChangedEvent.Send(this);
				}
			}

			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		public override void OnPostCreate(EntranceMode entranceMode)
		{
			SetTask(new TaskIdle());

			base.OnPostCreate(entranceMode);
		}

		public override void OnLoaded()
		{
			SetTask(new TaskIdle());
		}

		/// <summary>
		/// He goes out of the club (sold, or no longer wanted).
		/// </summary>
		public override void Quit()
		{
			LeaveRoom();
		}
	}
}
