/*
 * Works the settings window end to end. It turns sound off, opens the privacy policy in the legal
 * popup, captures the support mail URL from the log, and chooses Russian, which changes localized
 * strings and reloads the gym. OpenSettings is called again before the language choice, so that
 * step works on the view model it returns.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Legal.Views;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Meta
{
    // The settings window (SettingsWindowViewModel) opened with the HUD's settings button.
    [Collection(EngineCollection.Name)]
    public class SettingsTests
    {
        [Fact]
        public void In_the_settings_the_player_turns_the_sound_off_mails_support_and_switches_to_russian_which_reloads_the_gym()
        {
            using (var game = new StartedGame())
            {
                var settings = OpenSettings(game);

                // Setting the property must reach the global Sound instance at once.
                settings.SoundOn = false;
                Assert.False(Sound.instance.SoundOn);

                // The privacy policy shows in the window's legal text popup.
                settings.OpenPrivacyPolicy();
                var policy = settings.GetComponentInChildren<LegalTextPopUpViewModel>().Text;
                Assert.False(string.IsNullOrEmpty(policy));
                // The popup text must be non-empty and equal to the provider's policy, so an empty
                // policy on both sides would not pass.
                Assert.Equal(settings.LegalDataProvider.PrivacyPolicy, policy);

                // ContactSupportCommand opens a mail to the support address of AppSettings (the
                // engine stand-in logs the URL it is asked to open).
                var urls = new List<string>();
                // Opened URLs are picked up from log messages with this prefix, keeping only the
                // part after it.
                Application.LogCallback opened = (message, stack, type) =>
                {
                    if (message.StartsWith("Application.OpenURL: ")) urls.Add(message.Substring("Application.OpenURL: ".Length));
                };
                Application.logMessageReceived += opened;
                settings.OnMailToClick();
                // The handler is removed right after the click, so later log lines add no URLs.
                Application.logMessageReceived -= opened;
                // Single requires exactly one URL to have been opened, and its start fixes the
                // mail scheme and subject.
                Assert.StartsWith("mailto:support@localhost?subject=My%20Gym%20improvements", Assert.Single(urls));

                settings = OpenSettings(game);
                // The current GameModeRoot is kept so that the reload shows up as a different
                // instance.
                var root = Object.FindObjectOfType<GameModeRoot>();
                settings.ChooseLanguage();
                settings.Languages.Single(language => language.Name == "Русский").OnPress();

                // The friends header must already be localized in Russian right after the choice,
                // before the reload finishes.
                Assert.Equal("Друзья", Loc.Get("idFriendsHeader"));
                // ReloadGym: the gym is loaded again from the local save.
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<GameModeRoot>() != root && game.Host.SplashRemoved));
                Assert.True(game.Host.InGame);
            }
        }

        /// <summary>
        /// Clicks the HUD opener for the Settings window, waits until Settings is the current
        /// window type, and returns its view model.
        /// </summary>
        private static SettingsWindowViewModel OpenSettings(StartedGame game)
        {
            game.Gui.hud.GetWindowOpener(new Settings()).GetComponent<Button>().onClick.Invoke();
            Assert.True(game.RunUntil(() => game.Gui.windows.GetCurrentType() is Settings));
            return Object.FindObjectOfType<SettingsWindowViewModel>();
        }
    }
}
