namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// A visitor handed to a trainer; he keeps his quest and everything else of the visitor. The
	/// trainer holds the link (PersonTrainerData.clientIds).
	/// </summary>
	public class PersonTrainerClientData : PersonVisitorData
	{
		public PersonTrainerClientData()
		{
		}

		public PersonTrainerClientData(PersonVisitorData visitorData) : base(visitorData)
		{
		}
	}
}
