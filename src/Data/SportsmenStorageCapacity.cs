namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// One row of the "SportListCapacity" table, one row per level of the sport club: the
	/// sportsmen it holds and the four resources the expansion to this level costs (Saw,
	/// ProductionHelmet, Ink and Hammer).
	/// </summary>
	public class SportsmenStorageCapacity
	{
		public int capacity;

		public int resource_1;

		public int resource_2;

		public int resource_3;

		public int resource_4;
	}
}
