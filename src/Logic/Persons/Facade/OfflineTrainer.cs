using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Estate;

namespace GalraLio.MyGym.Logic.Persons.Facade
{
	/// <summary>
	/// Plays the work of the trainers of a room for the time the game was closed: each client
	/// does, one after the other, the exercises his trainer would have sent him to, from the end
	/// of what he was doing when the game was saved until the game was loaded. Made before the
	/// persons catch up on the passed time (so it sees when their saved exercises ended) and run
	/// after.
	/// </summary>
	public class OfflineTrainer
	{
		private readonly RoomType roomType;
		private readonly Dictionary<int, Equipment> equipment;
		private readonly PersonsCollection persons;
		private readonly DateTime loadTimeUTC;
		private readonly Dictionary<int, DateTime> clientStartTimes = new Dictionary<int, DateTime>();

		public OfflineTrainer(RoomType roomType, Dictionary<int, Equipment> equipment, PersonsCollection persons,
			DateTime loadTimeUTC, TimeSpan timePassedSinceSave)
		{
			this.roomType = roomType;
			this.equipment = equipment;
			this.persons = persons;
			this.loadTimeUTC = loadTimeUTC;

			DateTime saveTime = loadTimeUTC - timePassedSinceSave;
			foreach (PersonTrainerClient client in persons.Values.OfType<PersonTrainerClient>())
			{
				bool exerciseEndedOffline = client.isTraining && client.exerciseEndTime > saveTime && client.exerciseEndTime < loadTimeUTC;
				clientStartTimes[client.id] = exerciseEndedOffline ? client.exerciseEndTime : saveTime;
			}
		}

		public void Simulate()
		{
			foreach (PersonTrainer trainer in persons.Values.OfType<PersonTrainer>().Where(t => t.roomType == roomType).ToArray())
			{
				foreach (var slot in trainer.clients)
				{
					PersonTrainerClient client = slot.client;
					DateTime startTime;
					if (client == null || !clientStartTimes.TryGetValue(client.id, out startTime))
						continue;

					SimulateClient(client, startTime);
				}
			}
		}

		private void SimulateClient(PersonTrainerClient client, DateTime startTime)
		{
			while (startTime < loadTimeUTC &&
			       (client.state == PersonState.Idle || client.state == PersonState.ExerciseComplete) &&
			       client.visitorQuest != null && !client.visitorQuest.Completed)
			{
				Exercise exercise;
				Equipment candidate = client.SelectTrainingEquipmentCandidateAndExercise(equipment.Values.Where(e => e.isUsable), out exercise);
				if (candidate == null)
					return;

				bool refused;
				if (!client.DoOfflineExercise(out refused, candidate, exercise, startTime, loadTimeUTC, ExerciseInitiator.Trainer) || refused)
					return;

				// An exercise still running at load time carries on in the game.
				if (client.state != PersonState.ExerciseComplete)
					return;

				startTime += exercise.duration;
			}
		}
	}
}
