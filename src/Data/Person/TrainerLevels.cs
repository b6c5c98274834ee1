namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// One row of the "trainerLevels" table, in level order: the experience a trainer needs for
	/// the level, the clients he can train at it and his bonus (percent) on their quest coins.
	/// </summary>
	public class TrainerLevels
	{
		public int level;

		public int exp;

		public int clients;

		public int coinsBonus;
	}
}
