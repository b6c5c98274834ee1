namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// The kinds of sportsmen of the sport club: a regular member and the trained sportsmen (the
	/// rows of the "sportsmen" table, keyed by this name).
	/// </summary>
	public enum SportsmanType
	{
		Regular,
		Sportsman_0,
		Sportsman_1,
		Sportsman_2
	}
}
