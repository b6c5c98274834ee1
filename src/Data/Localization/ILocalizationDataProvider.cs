using System.Collections.Generic;

namespace GalraLio.MyGym.Data.Localization
{
	/// <summary>
	/// A source of the game's texts for Loc.
	/// </summary>
	public interface ILocalizationDataProvider
	{
		List<Loc.LocalizationLanguageItem> GetSupportedLanguages();

		/// <summary>
		/// The texts of one language by key.
		/// </summary>
		IDictionary<string, string> GetTexts(string localizationId);
	}
}
