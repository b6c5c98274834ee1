/*
 * Persisted legal state stored under the "Legal" save component: an age flag, the terms acceptance
 * with its version, and personal data consent.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;

namespace GalraLio.MyGym.Core.Legal
{
	[SaveComponent("Legal")]
	public class LegalSaveModel : IComponentSave
	{
		public bool IsUnder16 { get; set; }

		public bool TermsOfUseAccepted { get; set;}

		/// <summary>
		/// True when the terms were accepted at some nonzero version but the flag is now cleared. A
		/// fresh save, with version 0, does not count as revoked.
		/// </summary>
		public bool ConsentRevoked => TermsOfUseAccepted == false && LastAcceptedTermsOfUseVersion != 0;

		public int LastAcceptedTermsOfUseVersion { get; set;}

		public bool PersonalDataProcessingConsentGiven { get; set; }
	}
}
