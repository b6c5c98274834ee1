namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// The body stats an exercise trains, in the order of the stat columns of the "_actions"
	/// table (arms, legs, torso, cardio); the value is the stat index of a Stats entry.
	/// </summary>
	public enum ExerciseType
	{
		Arms,
		Legs,
		Torso,
		Cardio
	}
}
