using GalraLio.MyGym.Data.Person;

namespace GalraLio.MyGym.Data.SportAgency
{
	/// <summary>
	/// An offer of the sport agency: a sportsman of a type (with a gender and a name) for a price,
	/// and whether he was bought already.
	/// </summary>
	public class SportAgencyBuySlot
	{
		public bool isSold;

		public SportsmanType type;

		public PersonAppearance.Gender gender;

		public string name;

		public Cost cost;
	}
}
