using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves.Parsers
{
	/// <summary>
	/// Writes a save model as JSON and reads it back, upgrading saves of older builds on the way.
	/// </summary>
	public interface ISaveParser
	{
		string ToJson(SaveModel model);
		SaveModel FromJson(string json);
	}
}
