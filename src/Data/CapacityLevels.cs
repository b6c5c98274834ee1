namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "Capacity" table: from this style level on, a room takes this many visitors.
	/// Rows are read in ascending level order.
	/// </summary>
	public class CapacityLevels
	{
		public int level;

		public int capacity;
	}
}
