using System.Collections.Generic;
using GalraLio.MyGym.DataProcessing.CSV;
using UnityEngine;

namespace GalraLio.MyGym.Data.Localization
{
	/// <summary>
	/// Lives in the loader scene and gives the few texts shown before the config tables are
	/// loaded (splash, start-up errors), read from a text table in Resources.
	/// </summary>
	public class InitialLocalizationDataProvider : MonoBehaviour, ILocalizationDataProvider
	{
		[SerializeField]
		private string resourcePath = "Localization/Initial";

		private LocalizationTable table;

		private LocalizationTable Table
		{
			get
			{
				if (table == null)
				{
					var asset = Resources.Load<TextAsset>(resourcePath);
					table = new LocalizationTable(new Parser().ParseStringToObjects<CsvData>(asset.text));
				}

				return table;
			}
		}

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
