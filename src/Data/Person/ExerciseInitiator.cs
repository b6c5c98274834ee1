namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// Who started an exercise: the player, the game on its own, a trainer for his client, or the
	/// debug auto-play.
	/// </summary>
	public enum ExerciseInitiator
	{
		Player,
		Auto,
		Trainer,
		DebugAutoPlay
	}
}
