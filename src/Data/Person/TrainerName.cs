namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// One row of the "TrainerNames" table, keyed by id: a trainer's name (text id).
	/// </summary>
	public class TrainerName
	{
		public string name;
	}
}
