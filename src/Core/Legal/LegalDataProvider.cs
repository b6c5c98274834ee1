/*
 * Reads the legal texts from the injected data tables once injection finishes. The first line of
 * the privacy policy text is parsed as Version, and the rest becomes PrivacyPolicy.
 */
using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Core.Legal
{
	public class LegalDataProvider
	{
		[Inject]
		public DataTables DataTables { get; set; }

		public string PrivacyPolicy { get; private set; }

		public string TermsOfUse { get; private set; }

		public int Version { get; private set; }

		[PostConstruct]
		public void Init()
		{
			string rawPp = DataTables.PrivacyPolicy;

			int versionEndIndex = rawPp.IndexOf('\n');
			// Substring starts at the newline itself, so PrivacyPolicy keeps a leading '\n'.
			PrivacyPolicy = rawPp.Substring(versionEndIndex);
			Version = int.Parse(rawPp.Substring(0, versionEndIndex));

			TermsOfUse = DataTables.TermsOfUse;
		}
	}
}
