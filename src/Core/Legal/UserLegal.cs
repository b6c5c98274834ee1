/*
 * Runs the startup legal gate. The terms window opens when no acceptance is stored or the stored
 * acceptance is older than the current version, and then the user is asked for personal data
 * consent. Each window reports back through a callback that completes a TaskCompletionSource the
 * calling method awaits. The answers live in a LegalSaveModel that the save system creates, loads
 * and serializes through the members at the end.
 */
using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Legal.Views;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.Core.Legal
{
	public class UserLegal : LogicComponent, IUserLegal, IPersistent<LegalSaveModel>
	{
		#region Inject

		[Inject]
		public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

		[Inject]
		public LegalDataProvider LegalDataProvider { get; set; }

		#endregion
		
		#region Properties

		public bool HasGivenConsentToProcessPersonalData => data.PersonalDataProcessingConsentGiven;

		#endregion

		#region Methods 

		public async Task<bool> TryGetConsentToProcessPersonalDataAsync()
		{
			if (HasGivenConsentToProcessPersonalData)
				return true;		

			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
			WindowWithOptionsRequest.Dispatch(new LegalConsent(), new ConsentWindowOptions
			{
				ResultCallback = (isUnder16, consent) =>
				{
					// The age flag is stored before the task completes, so it is already set when
					// the awaiting code resumes.
					data.IsUnder16 = isUnder16;
					tcs.SetResult(consent);
				} 
			});
			bool consentGiven = await tcs.Task;
			// A refusal is stored as well, so the property stays false and the next call shows the
			// window again.
			data.PersonalDataProcessingConsentGiven = consentGiven;

			Debug.Log($"Consent to process personal data: {consentGiven}");
			
			ScheduleSave();
			return consentGiven;
		}

		/// <summary>
		/// A revoked acceptance returns false without showing any window. Otherwise the terms
		/// window appears only if the stored acceptance fails AcceptedCurrentRules.
		/// </summary>
		public async Task<bool> PerformStartupCheck()
		{
			if (data.ConsentRevoked)
				return false;
			
			if (AcceptedCurrentRules())
				return true;

			var tcs = new TaskCompletionSource<bool>();
			WindowWithOptionsRequest.Dispatch(new TermsOfUse(), new TermsOfUseWindowOptions
			{
				OnAccepted = () => OnTermsOfUseAccepted(tcs)
			});
			// Completes only once the terms are accepted and the consent step ends. Its value is
			// the consent answer, not the acceptance.
			return await tcs.Task;
		}

		#endregion

		#region Rules
		
		private bool AcceptedCurrentRules()
		{
			if (data.TermsOfUseAccepted == false)
				return false;
			// Example: an acceptance stored at version 3 passes while the current version is 3.
			// Raising the text version to 4 makes this false, so the terms window is shown again.
			return data.LastAcceptedTermsOfUseVersion >= LegalDataProvider.Version;
		}

		private async void OnTermsOfUseAccepted(TaskCompletionSource<bool> tcs)
		{
			data.TermsOfUseAccepted = true;
			// The acceptance is recorded at the current version before consent is requested, so it
			// is kept even if the user refuses consent.
			data.LastAcceptedTermsOfUseVersion = LegalDataProvider.Version;
			ScheduleSave();
			bool consent = await TryGetConsentToProcessPersonalDataAsync();
			tcs.SetResult(consent);
		}

		#endregion

		#region Save/load

		private LegalSaveModel data;

		public Priority LoadPriority => Priority.Simple;

		public void OnPreLoad() { }

		public void OnLoaded(bool success) { }

		public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC) { }

		public void OnLoadSkipped() { }

		public void InitDefaultData()
		{
			data = new LegalSaveModel();
		}

		public LegalSaveModel Serialize()
		{
			return data;
		}

		public bool Deserialize(LegalSaveModel save)
		{
			data = save;
			return true;
		}

		#endregion
	}
}
