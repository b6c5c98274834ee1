/*
 * Bound view model for the terms window. Its buttons raise LegalTextRequested with a title key and
 * the matching text from LegalDataProvider. Accepting closes the window and then runs the stored
 * accept action.
 */
using System;
using DG.Tweening;
using UnityWeld.Binding;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.Core.Legal.Views
{
	[Binding]
	public class TermsOfUseWindowViewModel : WindowViewModel
	{
		private LegalDataProvider legalDataProvider;

		[Inject]
		public LegalDataProvider LegalDataProvider
		{
			get => legalDataProvider;
			set
			{
				if (Equals(legalDataProvider, value)) return;
				legalDataProvider = value;
				OnPropertyChanged(nameof(LegalDataProvider));
			}
		}

		[Binding]
		public event Action<string, string> LegalTextRequested;

		private Action onTermsAccepted;
		public Action OnTermsAccepted
		{
			get => onTermsAccepted;
			set
			{
				if (Equals(onTermsAccepted, value)) return;
				onTermsAccepted = value;
				OnPropertyChanged(nameof(OnTermsAccepted));
			}
		}

		[Binding]
		public void ShowTermsOfUse()
		{
			// The first argument is a localization key, which the popup resolves with Loc.Get.
			LegalTextRequested?.Invoke("TermsOfUse", LegalDataProvider.TermsOfUse);
		}

		[Binding]
		public void ShowPrivacyPolicy()
		{
			LegalTextRequested?.Invoke("PrivacyPolicy", LegalDataProvider.PrivacyPolicy);
		}

		[Binding]
		public void ShowUserAgreement()
		{
		}

		[Binding]
		public void OnAccepted()
		{
			ReadyToClose();
			// The accept action runs through a DOTween delayed call 0.2 seconds after
			// ReadyToClose.
			DOVirtual.DelayedCall(0.2f, () => OnTermsAccepted?.Invoke());
		}
	}
}
