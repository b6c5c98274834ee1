using System;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Estate;

namespace GalraLio.MyGym.Logic.Persons.Tasks
{
	/// <summary>
	/// An exercise on an equipment: books the equipment, walks the person to it, starts the
	/// exercise on arrival and ends it when its time is up. Made for an exercise already running
	/// (restored from a save) it only waits for the end. Stopping the task cancels a booked
	/// exercise and ends a running one as skipped.
	/// </summary>
	public class TaskExercise : Task
	{
		private readonly Equipment equipment;
		private readonly ExerciseInitiator initiator;
		private readonly IDateTime dateTime;
		private readonly TimeSpan? customDuration;
		private readonly MovementSettings customMovementSettings;
		private readonly bool alreadyRunning;

		/// <summary>
		/// For the exercise the person is doing now.
		/// </summary>
		public TaskExercise(Person person, Equipment equipment, IDateTime dateTime)
		{
			this.equipment = equipment;
			this.dateTime = dateTime;
			Exercise = person.workoutExercise;
			initiator = ExerciseInitiator.Auto;
			alreadyRunning = true;
		}

		public TaskExercise(
			Person person,
			Equipment equipment,
			Exercise exercise,
			ExerciseInitiator initiator,
			IDateTime dateTime,
			TimeSpan? customDuration = null,
			MovementSettings customMovementSettings = null)
		{
			this.equipment = equipment;
			this.initiator = initiator;
			this.dateTime = dateTime;
			this.customDuration = customDuration;
			this.customMovementSettings = customMovementSettings;
			Exercise = exercise;
		}

		public Exercise Exercise { get; }

		protected override bool isInterruptable => false;

		protected override bool OnStart()
		{
			if (alreadyRunning)
				return Person.state == PersonState.Workout;

			if (!Person.SchedulePendingExercise(equipment, Exercise, initiator, customDuration))
				return false;

			AddTask(Person, new TaskGoto(new CharacterDestination(equipment, Exercise.tier),
				customMovementSettings ?? DataTables.instance.balanceData.Characters.Movement.MoveToEquipment));
			return true;
		}

		protected override bool OnChildFinished(bool isCanceled, Task child)
		{
			if (Person.state != PersonState.WorkoutPending)
				return false;

			if (isCanceled)
			{
				Person.CancelPendingExercise();
				return false;
			}

			Person.StartExercise(customDuration);
			return Person.state == PersonState.Workout;
		}

		protected override UpdateResult OnUpdate(float dt)
		{
			if (Person.state != PersonState.Workout)
				return UpdateResult.Complete;

			if (Person.exerciseEndTime > dateTime.UtcNow)
				return UpdateResult.Running;

			bool refused;
			if (Person.TryToEndExercise(out refused, ExerciseFlags.None) && !refused)
				return UpdateResult.Complete;

			return UpdateResult.Running;
		}

		protected override void OnAborted()
		{
			if (Person.state == PersonState.WorkoutPending)
			{
				Person.CancelPendingExercise();
			}
			else if (Person.state == PersonState.Workout)
			{
				bool refused;
				Person.TryToEndExercise(out refused, ExerciseFlags.Skipped);
			}
		}
	}
}
