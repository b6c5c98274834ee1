namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Turns the text of a config table into one object per row.
	/// </summary>
	public interface IConfigParser
	{
		T[] ParseStringToObjects<T>(string text);
	}
}
