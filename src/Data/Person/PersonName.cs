namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// One row of the "FirstName" and "LastName" tables, keyed by id: a name (text id) and the
	/// genders it fits.
	/// </summary>
	public class PersonName
	{
		public string name;

		public bool male;

		public bool female;
	}
}
