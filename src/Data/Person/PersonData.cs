using System;
using Newtonsoft.Json;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// What the save keeps of a person (the "personsData" list of the Characters component). Each
	/// kind of person has its own data class, and the saved type decides which Person is rebuilt
	/// from it (Person.InstantiateFromData).
	/// </summary>
	public class PersonData
	{
		public const int InvalidId = -1;

		public int id = InvalidId;

		public int level;

		public string name;

		public PersonState state = PersonState.Entering;

		public RoomCoordinates position;

		public float heading;

		public PersonAppearance appearance;

		/// <summary>
		/// The room the person is in.
		/// </summary>
		public RoomType roomName;

		public int workoutEquipmentId = EquipmentData.InvalidId;

		public Exercise workoutExercise;

		/// <summary>
		/// Seconds of the running exercise; float.MaxValue for one without end.
		/// </summary>
		public float exerciseTotalTime;

		/// <summary>
		/// UTC end of the running exercise; MinValue when there is none, MaxValue when it has no
		/// end.
		/// </summary>
		public DateTime exerciseEndTime = DateTime.MinValue;

		public DateTime spawnTime;

		public ExerciseInitiator exerciseInitiator;

		[JsonIgnore]
		public virtual bool isSelectable { get { return true; } }

		[JsonIgnore]
		public virtual bool isPlayerControllable { get { return true; } }

		[JsonIgnore]
		public bool isTraining { get { return state == PersonState.WorkoutPending || state == PersonState.Workout; } }

		[JsonIgnore]
		public bool isNotLeavingOrDead { get { return state != PersonState.Leaving && state != PersonState.Sentenced; } }

		public PersonData()
		{
		}

		public PersonData(int id, int level, RoomType roomName)
		{
			this.id = id;
			this.level = level;
			this.roomName = roomName;
		}

		/// <summary>
		/// Copies everything a person keeps when he turns into another kind of person.
		/// </summary>
		protected PersonData(PersonData other)
		{
			id = other.id;
			level = other.level;
			name = other.name;
			state = other.state;
			position = other.position;
			heading = other.heading;
			appearance = other.appearance;
			roomName = other.roomName;
			workoutEquipmentId = other.workoutEquipmentId;
			workoutExercise = other.workoutExercise;
			exerciseTotalTime = other.exerciseTotalTime;
			exerciseEndTime = other.exerciseEndTime;
			spawnTime = other.spawnTime;
			exerciseInitiator = other.exerciseInitiator;
		}
	}
}
