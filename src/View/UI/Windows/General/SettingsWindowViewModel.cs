/*
 * Runs the settings window: music and sound toggles stored in the Sound singleton, a tab index
 * that also fires SwitchPlate for the view, a language list whose entries change the game language
 * and reload the gym, and actions for support mail, social pages, legal texts and revoking
 * personal-data consent. The private CurrentTab and CurrentLocalization setters raise
 * notifications for each bound property computed from them. CurrentLocalization is first read from
 * Loc in Awake, so the language name and flag can only be read after Awake. The mail, social-page
 * and consent actions call ReadyToClose, some before their work and some after it.
 */
using System;
using System.Linq;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Legal;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using static GalraLio.MyGym.Data.Loc;
using Loc = GalraLio.MyGym.Data.Loc;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.View.UI.Windows.Dialogs;
using GalraLio.Utils;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.General
{
    [Binding]
    public class SettingsWindowViewModel: WindowViewModel
    {
        private SettingsWindow.Tab _currentTab;
        private LocalizationLanguageItem _currentLocalization;
        private ObservableList<LanguageItem> _languages = new ObservableList<LanguageItem>();

        private SettingsWindow.Tab CurrentTab
        {
            get => _currentTab;
            set
            {
                if (_currentTab == value)
                    return;
                
                _currentTab = value;
                // Tab, ScrollCredits and IsCreditsShown all read CurrentTab, so each change raises
                // them too.
                OnPropertyChanged("Tab");
                OnPropertyChanged("ScrollCredits");
                OnPropertyChanged("IsCreditsShown");
                OnPropertyChanged("CurrentTab");
            }
        }

        private LocalizationLanguageItem CurrentLocalization
        {
            get => _currentLocalization;
            set
            {
                if (Equals(_currentLocalization, value))
                    return;

                _currentLocalization = value; 
                // CurrentLanguage and CurrentLanguageFlag are both computed from this value, so
                // they are raised with it.
                OnPropertyChanged("CurrentLanguage");
                OnPropertyChanged("CurrentLanguageFlag");
                OnPropertyChanged("CurrentLocalization");
            }
        }

        [Inject]
        public LocallySavedData LocallySavedData { get; set; }

        [Inject]
        public ContactSupportRequest ContactSupportRequest { get; set; }

        [Inject]
        public ReloadGym ReloadGym { get; set; }
        
        [Inject]
        public AppSettings AppSettings { get; set; }
        
        [Inject]
        public IUserLegal UserLegal { get; set; }
        
        /// <summary>
        /// This is a named injection: the provider bound under "DataTables" is the one passed to
        /// Loc.SetLanguage when a language is picked.
        /// </summary>
        [Inject("DataTables")]
        public MyGym.Data.Localization.ILocalizationDataProvider LocalizationDataProvider { get; set; }
        
        [Inject]
        public LegalDataProvider LegalDataProvider { get; set; }

        [Inject]
        public IModalDialog ModalDialog { get; set; }
        
        [Inject]
        public QuitFromApp QuitFromApp { get; set; }
        
        [Inject]
        public IServerApi ServerApi { get; set; }

        [Binding]
        public event Action<string, string> LegalTextRequested;

        [Binding]
        public bool MusicOn
        {
            // The state is kept in the Sound singleton rather than in a field, and the guard stops
            // repeated writes from sending notifications.
            get => Sound.instance.MusicOn;
            set
            {
                if(MusicOn == value)
                    return;
                
                Sound.instance.MusicOn = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool SoundOn
        {
            get => Sound.instance.SoundOn;
            set
            {
                if(SoundOn == value)
                    return;
                
                Sound.instance.SoundOn = value;
                OnPropertyChanged();
            }
        }
        
        [Binding]
        public int Tab
        {
            get => (int)CurrentTab;
            // Unlike the other setters this has no equality check, so every write, even of the
            // current value, invokes SwitchPlate and raises notifications. Any int is cast to the
            // enum as it is.
            set
            {
                CurrentTab = (SettingsWindow.Tab) value;
                SwitchPlate?.Invoke(value);
                OnPropertyChanged();
            }
        }

        [Binding]
        public ObservableList<LanguageItem> Languages
        {
            get => _languages;
            private set
            {
                if (Equals(_languages, value))
                    return;
                
                _languages = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public event Action<int> SwitchPlate;

        [Binding]
        public string Version => $"v {Application.version}";

        [Binding]
        public string CurrentLanguage => CurrentLocalization.localizedName;

        [Binding]
        public bool ScrollCredits => CurrentTab == SettingsWindow.Tab.BeltatorTeam;

        /// <summary>
        /// The sprite is loaded from Resources on every read, from "UI/LanguageIcons/" plus the
        /// icon id. Resources.Load returns null when no sprite exists at that path.
        /// </summary>
        [Binding]
        public Sprite CurrentLanguageFlag => Resources.Load<Sprite>("UI/LanguageIcons/" + CurrentLocalization.iconId);

        [Binding]
        public string PlayerId
        {
            get
            {
                var id = LocallySavedData.ProfileId;
                
                // A null ProfileId gives an empty string, so the label shows nothing.
                return id != null ? $"Player ID: {id}" : string.Empty;
            }
        }

        [Binding]
        public bool IsCreditsShown => CurrentTab == SettingsWindow.Tab.BeltatorTeam;

        [Binding]
        public void OnMailToClick()
        {
            // The window is released before the request is sent. The topic is built from the
            // product name, and the message opens with a greeting to the company name.
            ReadyToClose();
            
            var topic = $"{Application.productName} improvements";
            var message = $"Hello {Application.companyName}!\n\n";
            
            ContactSupportRequest.Dispatch(new SupportRequest
            {
                Message = message,
                Topic = topic
            });
        }

        [Binding]
        public async void OpenFacebookPage()
        {
            // ReadyToClose runs only after the page-opening task completes. Because the method is
            // async void, an exception from OpenAsync does not reach the binding caller.
            await AppOrWebsiteOpener.Facebook(AppSettings.Data.FacebookId).OpenAsync();
            ReadyToClose();
        }
        
        [Binding]
        public void OpenPrivacyPolicy()
        {
            // This passes a key and the text from LegalDataProvider to any subscribed view. With
            // no subscriber, nothing happens.
            LegalTextRequested?.Invoke("PrivacyPolicy", LegalDataProvider.PrivacyPolicy);
        }

        [Binding]
        public void OpenTermsOfUse()
        {
            LegalTextRequested?.Invoke("TermsOfUse", LegalDataProvider.TermsOfUse);
        }

        [Binding]
        public void OpenUserAgreement()
        {
        }
        
        [Binding]
        public async void OpenInstagramPage()
        {
            await AppOrWebsiteOpener.Instagram(AppSettings.Data.InstagramId).OpenAsync();
            ReadyToClose();
        }

        [Binding]
        public bool RevokeConsentAvailable => UserLegal.HasGivenConsentToProcessPersonalData;

        [Binding]
        public async void RevokeConsentRequested()
        {
            // The window is released first, and then the user is asked to confirm. QuitFromApp is
            // dispatched only when the user accepts and the server result is ok. Declining, or a
            // result that is not ok, ends the flow with no further action.
            ReadyToClose();

            var yesAccepted = await ModalDialog.WarningAboutPersonalDataConsentRevoke();
            if (yesAccepted)
            {
                var result = await ServerApi.RevokePrivateDataCollectingConsent();
                if (result.IsOk)
                {
                    QuitFromApp.Dispatch(true);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
            
            // base.Awake runs first, and the current language is captured after it. The language
            // name and flag read this value.
            CurrentLocalization = Loc.instance.currentLanguageInfo;
        }

        [Binding]
        public void ChooseLanguage()
        {
            // The list is cleared and rebuilt on each call, so opening it again does not duplicate
            // entries.
            Languages.Clear();
            Languages.AddRange(Loc.instance.allSupportedLanguages.Select(item =>
            {
                var vm = new LanguageItem(item);
                // Picking an entry stores it, returns to tab 0, applies the language through Loc
                // with the "DataTables" provider, and then dispatches ReloadGym. This order makes
                // the new language active before the reload starts.
                vm.OnClick = loc =>
                {
                    CurrentLocalization = loc;
                    Tab = 0;
                    Loc.instance.SetLanguage(CurrentLocalization.localizationId, LocalizationDataProvider);
                    ReloadGym.Dispatch();
                };

                return vm;
            }));

            // This is set after the list is filled, so SwitchPlate fires once the entries are
            // already in place.
            Tab = 3;
        }

        [Binding]
        public void SwitchToGeneral() => Tab = 0;
    }
}
