/*
 * Opens the debug view from the HUD cheats button and presses its delete-save button twice. The
 * first press alone must not quit. The second must request a quit, remove the save file and clear
 * PlayerPrefs, which is shown by a key set beforehand being gone.
 */
using System.IO;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Meta
{
    // The cheats button opens the debug view (DbgView); its "delete save", tapped twice,
    // resets the account (ResetAccountCommand) and quits the app (QuitCommand).
    [Collection(EngineCollection.Name)]
    public class DebugViewTests
    {
        [Fact]
        public void The_debug_views_confirmed_delete_save_wipes_the_local_account_and_quits()
        {
            using (var game = new StartedGame())
            {
                // The key is written first, so its absence afterwards proves the preferences were
                // wiped.
                PlayerPrefs.SetString("LocalizationLanguage", "ru");

                game.Gui.hud.Get<CheatsHudButton>().GetComponent<Button>().onClick.Invoke();
                var debugView = game.Gui.dbgView;
                Assert.True(debugView.gameObject.activeSelf);
                debugView.btnDeleteSave.onClick.Invoke();
                // After one press no quit is requested yet, so a single tap does not wipe the
                // save.
                Assert.False(Engine.QuitRequested);
                debugView.btnDeleteSave.onClick.Invoke();

                // The quit arrives asynchronously, so it is waited for before checking the file
                // and the preferences.
                Assert.True(game.RunUntil(() => Engine.QuitRequested));
                Assert.False(File.Exists(game.Host.SavePath));
                Assert.False(PlayerPrefs.HasKey("LocalizationLanguage"));
            }
        }
    }
}
