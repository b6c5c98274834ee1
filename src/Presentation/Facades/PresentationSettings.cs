/*
 * Presenter for the settings window: it fills the view from Sound and Loc and routes the view's
 * toggles and buttons back to them. Picking a language does not apply it at once; the choice is
 * stored as a pending localization id, the list collapses to the chosen entry, and the switch
 * happens when the window hides or the localization panel's back button is pressed. Applying it
 * calls Loc.SetLanguage and then dispatches ReloadGym, and showing the window clears any pending
 * choice. The feedback and friendship buttons close the windows and dispatch a support request
 * with a prefilled topic and greeting.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.SocialAPI;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Localization;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.Presentation.Facades
{
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/Presentation/Facades/Presentation Settings")]
	public class PresentationSettings : BasePresenter
	{
		private SettingsView view;
		/// <summary>
		/// Pending language id; an empty string means no switch is pending, and it is reset on each
		/// show and after a switch is applied.
		/// </summary>
		private string localizationCandidateId;

		[Inject]
		public ISocialManager SocialManager { get; set; }

		[Inject]
		public ReloadGym ReloadGym { get; set; }

		[Inject]
		public LocallySavedData LocallySavedData { get; set; }

		[Inject]
		public ContactSupportRequest ContactSupportRequest { get; set; }

		[Inject("DataTables")]
		public ILocalizationDataProvider LocalizationDataProvider { get; set; }

		protected override void Awake()
		{
			base.Awake();
			// Awake only grabs the view and wires the localization tab; the remaining wiring waits
			// for Start, after injection.
			view = gui.settingsWnd;
			view.currentLanguageBtnClickHandler.AddListener(() => view.SwitchTab(SettingsView.SettingsTabs.Localization));
			view.localizationPanelBackClickHandler
				.AddListener(OnLocalizationPanelBackClick);
		}

		protected override void Start()
		{
			base.Start();
			view.ProfileId = LocallySavedData.ProfileId ?? string.Empty;
			view.musicOn = Sound.instance.MusicOn;
			view.soundOn = Sound.instance.SoundOn;
			view.SocialManager = SocialManager;
			view.onMusicHandler.AddListener(OnMusicToggled);
			view.onSoundHandler.AddListener(OnSoundToggled);
			// Re-reads the sound flags each time the window opens, since they can change elsewhere
			// while it is closed.
			view.OnShow_Callback = UpdateView;
			view.galraLioBtnClickHandler.AddListener(() => Application.OpenURL("http://northwind-studio.example/"));
			view.moreGamesBtnClickHandler
				.AddListener(() => Application.OpenURL("http://northwind-studio.example/games/"));
			view.btnFeedBack.onClick.AddListener(OnMailToClick);

			view.currentLanguageName = Loc.instance.currentLanguageInfo.localizedName;
			view.currentLanguageSprite = GetFlagSprite(Loc.instance.currentLanguageInfo.iconId);

			var allLoc = Loc.instance.allSupportedLanguages;
			var len = allLoc.Length;
			// One list item per supported language; each item's idx is its position in
			// allSupportedLanguages, which OnLanguageSelected uses to look the language up again.
			view.languagesList.UpdateItemsCount(len);
			for (int i = 0; i < len; ++i)
			{
				var item = view.languagesList[i];
				item.idx = i;
				item.languageName = allLoc[i].localizedName;
				item.languageIcon = GetFlagSprite(allLoc[i].iconId);
			}
			view.languagesList.OnItemSelected_Callback += OnLanguageSelected;

			view.SwitchTab(SettingsView.SettingsTabs.Main);

			view.btnFriendship.onClick.AddListener(OnFriendshipClick);

			view.OnShowHandler.AddListener(OnSettingsViewShow);
			view.OnHideHandler.AddListener(OnSettingsViewHide);
		}

		private void OnLanguageSelected(SettingsLanguagesListItem item)
		{
			var allLoc = Loc.instance.allSupportedLanguages;
			var selectedLoc = allLoc[item.idx];
			// Choosing the current language changes nothing and keeps the full list open.
			if (Loc.instance.currentLanguageInfo != selectedLoc)
			{
				view.ShowReloadHint();
				view.languagesList.UpdateItemsCount(1);
				view.languagesList[0].languageName = allLoc[item.idx].localizedName;
				view.languagesList[0].languageIcon = GetFlagSprite(allLoc[item.idx].iconId);
				localizationCandidateId = selectedLoc.localizationId;
				// Unsubscribes so further taps on the collapsed one-item list cannot change the
				// candidate; the list is not rebuilt or resubscribed here.
				view.languagesList.OnItemSelected_Callback -= OnLanguageSelected;
			}
		}

		private void OnSettingsViewShow()
		{
			localizationCandidateId = string.Empty;
			view.SwitchTab(SettingsView.SettingsTabs.Main);
		}

		private void OnSettingsViewHide()
		{
			CheckIfLanguageSwitched();
		}

		private bool CheckIfLanguageSwitched()
		{
			// Applies a pending choice by setting the language, clearing the candidate and
			// reloading the gym; it returns true so the back handler skips switching tabs, because
			// the reload replaces the scene state.
			if (localizationCandidateId != string.Empty)
			{
				Loc.instance.SetLanguage(localizationCandidateId, LocalizationDataProvider);
				localizationCandidateId = string.Empty;
				ReloadGym.Dispatch();
				return true;
			}
			return false;
		}

		private void OnLocalizationPanelBackClick()
		{
			if (!CheckIfLanguageSwitched())
			{
				view.SwitchTab(SettingsView.SettingsTabs.Main);
			}
		}

		private Sprite GetFlagSprite(string iconId)
		{
			// Flags are loaded by icon id from the Resources folder UI/LanguageIcons.
			return Resources.Load<Sprite>("UI/LanguageIcons/" + iconId);
		}

		private void OnSoundToggled(bool value)
		{
			Debug.Log("Sound toggled " + value);
			Sound.instance.SoundOn = value;
		}

		private void OnMusicToggled(bool value)
		{
			Debug.Log("Music toggled " + value);
			Sound.instance.MusicOn = value;
		}

		private void UpdateView()
		{
			view.musicOn = Sound.instance.MusicOn;
			view.soundOn = Sound.instance.SoundOn;
		}

		private void OnMailToClick()
		{
			gui.windows.OnShowDefault();

			var profileId = LocallySavedData.ProfileId;
			var topic = string.Format("{0} improvements (Player id: {1}, v{2})", Application.productName,
				!string.IsNullOrEmpty(profileId) ? profileId : "<none>", Application.version);

			var message = string.Format("Hello {0}!\n\n", Application.companyName);

			ContactSupportRequest.Dispatch(new SupportRequest { Message = message, Topic = topic });
		}

		private void OnFriendshipClick()
		{
			gui.windows.OnShowDefault();

			var topic = string.Format("{0} Northwind Studio friendship", Application.productName);

			var message = string.Format("Hello {0}!\n\n", Application.companyName);

			ContactSupportRequest.Dispatch(new SupportRequest { Message = message, Topic = topic });
		}
	}
}
