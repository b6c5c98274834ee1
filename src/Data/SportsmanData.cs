namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "sportsmen" table, keyed by sportsman type: his text id and his price in
	/// coins and in FitBucks.
	/// </summary>
	public class SportsmanData
	{
		public string locNameId;

		public int coins;

		public int bucks;
	}
}
