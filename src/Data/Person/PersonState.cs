namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// Where a person is in its stay: entering the room, queueing for it, idle in it, about to
	/// start or doing an exercise, done with one, refused, leaving, and finally sentenced (about
	/// to be removed). The name is what the save holds.
	/// </summary>
	public enum PersonState
	{
		Entering,
		InQueue,
		Idle,
		WorkoutPending,
		Workout,
		ExerciseComplete,
		Refused,
		Leaving,
		Sentenced
	}
}
