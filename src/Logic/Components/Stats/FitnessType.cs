namespace GalraLio.MyGym.Logic.Components.Stats
{
	/// <summary>
	/// The body stats by their stat index (the same values as ExerciseType: arms, legs, torso as
	/// Body, cardio as Endurance).
	/// </summary>
	public enum FitnessType
	{
		Arms = 0,
		Legs = 1,
		Body = 2,
		Endurance = 3
	}
}
