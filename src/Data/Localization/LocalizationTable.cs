using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.DataProcessing.CSV;

namespace GalraLio.MyGym.Data.Localization
{
	/// <summary>
	/// Texts as a table: the first column is the key, each further column one language, named by
	/// its localization id ("eng", "ru"). The rows "LanguageName" and "LanguageId" give each
	/// language's own name and its English name; the flag icon is named after the id.
	/// </summary>
	public class LocalizationTable
	{
		public const string LanguageNameKey = "LanguageName";
		public const string LanguageIdKey = "LanguageId";

		private readonly List<CsvData> rows;

		public LocalizationTable(IEnumerable<CsvData> rows)
		{
			this.rows = rows.ToList();
		}

		public List<Loc.LocalizationLanguageItem> GetSupportedLanguages()
		{
			if (rows.Count == 0)
			{
				return new List<Loc.LocalizationLanguageItem>();
			}

			var nameRow = rows.FirstOrDefault(row => row[0] == LanguageNameKey);
			var idRow = rows.FirstOrDefault(row => row[0] == LanguageIdKey);
			return rows[0].Keys.Skip(1)
				.Select(id => new Loc.LocalizationLanguageItem
				{
					localizationId = id,
					languageId = idRow != null ? idRow[id] : id,
					localizedName = nameRow != null ? nameRow[id] : id,
					iconId = id
				})
				.ToList();
		}

		/// <summary>
		/// Empty cells are left out, so their keys read as the key itself.
		/// </summary>
		public IDictionary<string, string> GetTexts(string localizationId)
		{
			var texts = new Dictionary<string, string>();
			foreach (var row in rows)
			{
				string text = row[localizationId];
				if (!string.IsNullOrEmpty(text))
				{
					texts[row[0]] = text;
				}
			}

			return texts;
		}
	}
}
