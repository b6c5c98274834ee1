namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// One row of the "personsPhrases" table: a text id a person may say.
	/// </summary>
	public class PersonPhrase
	{
		public string phrase;
	}
}
