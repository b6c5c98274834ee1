namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "playerLevels" table, in level order: the experience that reaches the level
	/// and what reaching it gives (coins, and one unit of each resource named, if any).
	/// </summary>
	public class PlayerLevelData
	{
		public int exp;

		public int reward;

		public string resource_1;

		public string resource_2;
	}
}
