using System.Collections.Generic;

namespace GalraLio.MyGym.Data.Localization
{
	/// <summary>
	/// Gives the full texts from the "Localization" config table, once the data tables are
	/// filled.
	/// </summary>
	public class DataTablesLocalizationDataProvider : ILocalizationDataProvider
	{
		private LocalizationTable Table => new LocalizationTable(DataTables.instance.localization.Values);

		public List<Loc.LocalizationLanguageItem> GetSupportedLanguages()
		{
			return Table.GetSupportedLanguages();
		}

		public IDictionary<string, string> GetTexts(string localizationId)
		{
			return Table.GetTexts(localizationId);
		}
	}
}
