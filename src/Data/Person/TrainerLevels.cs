namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// One row of the "trainerLevels" table, in level order: the experience a trainer needs for
	/// the level.
	/// </summary>
	public class TrainerLevels
	{
		public int level;

		public int exp;
	}
}
