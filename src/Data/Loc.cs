using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data.Localization;
using UnityEngine;

namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// The game's texts in the current language. A provider gives the supported languages and
	/// their texts: first the few texts shipped for the loader, then the data tables. The
	/// player's choice of language is kept in PlayerPrefs "LocalizationLanguage"; without one the
	/// provider's first language is used. A key with no text reads as the key itself.
	/// </summary>
	public class Loc
	{
		private const string LanguagePrefsKey = "LocalizationLanguage";

		private static Loc _instance;

		public static Loc instance
		{
			get { return _instance ?? (_instance = new Loc()); }
		}

		private IDictionary<string, string> texts = new Dictionary<string, string>();

		public LocalizationLanguageItem currentLanguageInfo { get; private set; }

		public List<LocalizationLanguageItem> allSupportedLanguages { get; private set; } = new List<LocalizationLanguageItem>();

		/// <summary>
		/// Takes the texts from the provider, in the saved language if the provider has it.
		/// </summary>
		public void Init(ILocalizationDataProvider provider)
		{
			allSupportedLanguages = provider.GetSupportedLanguages();
			string savedId = PlayerPrefs.GetString(LanguagePrefsKey, null);
			var language = allSupportedLanguages.FirstOrDefault(item => item.localizationId == savedId)
			               ?? allSupportedLanguages.FirstOrDefault();
			Apply(language, provider);
		}

		/// <summary>
		/// Switches to the language and remembers it for the next start.
		/// </summary>
		public void SetLanguage(string localizationId, ILocalizationDataProvider provider)
		{
			allSupportedLanguages = provider.GetSupportedLanguages();
			var language = allSupportedLanguages.FirstOrDefault(item => item.localizationId == localizationId);
			if (language == null)
			{
				Debug.LogErrorFormat("Localization: language '{0}' is not supported.", localizationId);
				return;
			}

			Apply(language, provider);
			PlayerPrefs.SetString(LanguagePrefsKey, localizationId);
			PlayerPrefs.Save();
		}

		private void Apply(LocalizationLanguageItem language, ILocalizationDataProvider provider)
		{
			currentLanguageInfo = language;
			texts = language != null
				? provider.GetTexts(language.localizationId)
				: new Dictionary<string, string>();
		}

		private string GetText(string key)
		{
			if (key != null && texts.TryGetValue(key, out var text))
			{
				return text;
			}

			return key;
		}

		public static string Get(string key)
		{
			return instance.GetText(key);
		}

		/// <summary>
		/// The text is a format string, e.g. "Level {0}" with 5 gives "Level 5".
		/// </summary>
		public static string Get(string key, params object[] args)
		{
			return string.Format(Get(key), args);
		}

		/// <summary>
		/// A span in its largest whole unit, e.g. 3 hours 20 minutes reads as the short form of
		/// 3 hours.
		/// </summary>
		public static string Get(TimeSpan span)
		{
			if (span.TotalDays >= 1)
			{
				return Get("timeShortDays", (int) span.TotalDays);
			}

			if (span.TotalHours >= 1)
			{
				return Get("timeShortHours", (int) span.TotalHours);
			}

			if (span.TotalMinutes >= 1)
			{
				return Get("timeShortMinutes", (int) span.TotalMinutes);
			}

			return Get("timeShortSeconds", Math.Max(0, (int) span.TotalSeconds));
		}

		/// <summary>
		/// A supported language: localizationId is its column in the texts ("eng", "ru"),
		/// languageId its English name as news messages name it ("English"), localizedName its own
		/// name ("Русский") and iconId the name of its flag under UI/LanguageIcons.
		/// </summary>
		[Serializable]
		public class LocalizationLanguageItem
		{
			public string localizationId;
			public string languageId;
			public string localizedName;
			public string iconId;
		}
	}
}
