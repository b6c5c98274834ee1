using System;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// How an exercise start or end came about: in the time the game was closed (started and/or
	/// ended offline), rebuilt from a save, or skipped without being done.
	/// </summary>
	[Flags]
	public enum ExerciseFlags
	{
		None = 0,
		StartsInOffline = 1 << 0,
		EndsInOffline = 1 << 1,
		Restored = 1 << 2,
		Skipped = 1 << 3
	}
}
