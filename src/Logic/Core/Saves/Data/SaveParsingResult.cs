namespace GalraLio.MyGym.Logic.Core.Saves.Data
{
	/// <summary>
	/// What reading a save gave: the model, nothing (no save stored) or an error (the save could
	/// not be read or parsed, the model is then null).
	/// </summary>
	public class SaveParsingResult
	{
		public static SaveParsingResult Empty => new SaveParsingResult(null, false);

		public SaveParsingResult(SaveModel saveModel, bool hasErrors)
		{
			SaveModel = saveModel;
			HasErrors = hasErrors;
		}

		public SaveModel SaveModel { get; }
		public bool HasErrors { get; }
		public bool IsEmpty => SaveModel == null;
	}
}
