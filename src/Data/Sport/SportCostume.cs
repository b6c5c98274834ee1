namespace GalraLio.MyGym.Data.Sport
{
	/// <summary>
	/// One row of the "sportCostumes" table: the outfit (texture and mesh ids) of a sportsman type.
	/// </summary>
	public class SportCostume
	{
		public string sportsmanType;

		public int textureId;

		public int meshId;
	}
}
