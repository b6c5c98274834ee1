using GalraLio.MyGym.Data.Person;

namespace GalraLio.MyGym.Data.Sport
{
	/// <summary>
	/// A number of sportsmen of a type, as a purchase asks for them.
	/// </summary>
	public class SportsmanCostUnit
	{
		public SportsmanType sportsmanType;

		public int count;
	}
}
