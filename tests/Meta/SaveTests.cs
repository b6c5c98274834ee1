using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.View.UI;
using GalraLio.Utils;
using MyGym.Host;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Meta
{
    // Each save the game writes on the device ("Offline") is posted to the cloud ("Online",
    // the game server's stand-in started in this process); a returning start reads the cloud save
    // (ProcessSavesCommand) and the conflict solver picks one, or asks the player.
    [Collection(EngineCollection.Name)]
    public class SaveTests
    {
        // Two devices of one player: X, and Y, which holds only X's client id (persistent
        // localdata.dat). Y's clock runs three hours ahead, so its saves are dated after X's.
        [Fact]
        public void Saves_go_to_the_cloud_and_a_newer_save_with_less_experience_opens_the_conflict_dialog_whose_buttons_keep_the_save_they_name()
        {
            string y = Path.Combine(Path.GetTempPath(), "mygym-game-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (ServerStandIn.Start())
                using (var x = new StartedGame(level: 3, coins: 500))
                {
                    Directory.CreateDirectory(Path.Combine(y, "persistent"));
                    File.Copy(Path.Combine(x.Host.PersistentDataPath, "localdata.dat"), Path.Combine(y, "persistent", "localdata.dat"));

                    // Y's first start reads X's save from the cloud, and posts it again.
                    var host = GameHost.Start(y, 3f);
                    Assert.True(host.Play(() => host.SplashRemoved, StartedGame.Timeout));
                    Assert.Equal(3, host.Get<IPlayerProfileManager>().level);
                    Assert.Equal(500, host.Get<IWallet>().GetAmountOf(CurrencyType.Coins));

                    // X reaches level 5; his save is posted.
                    x.Restart();
                    var profile = (LogicPlayerProfileBase) x.Get<IPlayerProfileManager>();
                    profile.AddExperience(profile.expLevels.GetPrevExpThreshold(5) - profile.experience);
                    x.Get<SaveRequested>().Dispatch(SaveType.Immediate);
                    UntilCloudLevel(x.Host, 5);

                    // On Y the device save is newer with less experience: Y keeps it, and posts it.
                    host = StartThroughConflict(y, 3f, "btnUseDevice");
                    Assert.Equal(3, host.Get<IPlayerProfileManager>().level);
                    UntilCloudLevel(host, 3);

                    // On X the cloud save is newer with less experience: X takes it.
                    host = StartThroughConflict(x.Host.DataFolder, 0f, "btnUseCloud");
                    Assert.Equal(3, host.Get<IPlayerProfileManager>().level);
                }
            }
            finally
            {
                Directory.Delete(y, true);
            }
        }

        /// <summary>Runs until the save in the cloud, as the game reads it, is at the level.</summary>
        private static void UntilCloudLevel(GameHost host, int level)
        {
            var pipeline = host.AppBinder.GetInstance<SavePipeline>();
            var cloud = host.AppBinder.GetInstance<ISaveIoWorker>("Online");
            Assert.True(host.RunUntil(() =>
            {
                var read = pipeline.GetSaveModelAsync(cloud);
                return host.RunUntil(() => read.IsCompleted, StartedGame.Timeout) && read.Result.SaveModel?.Meta().Level == level;
            }, StartedGame.Timeout));
        }

        /// <summary>
        /// The app started over a data folder until the save-conflict dialog shows, the higher level
        /// (5) in a colour that is seen; the player taps one of its buttons once they are enabled,
        /// and the start goes on past the splash (its save posted).
        /// </summary>
        private static GameHost StartThroughConflict(string folder, float clockHours, string button)
        {
            var host = GameHost.Start(folder, clockHours);
            Assert.True(host.Play(() => Object.FindObjectOfType<OverlayUi>()?.saveConflict.gameObject.activeSelf == true, StartedGame.Timeout));
            var conflict = Object.FindObjectOfType<OverlayUi>().saveConflict.transform;
            Assert.Contains(new[] { "txtCloudLevel", "txtDeviceLevel" }, label => Regex.IsMatch(conflict.Find(label).GetComponent<Text>().text, "<color=#[0-9A-F]{6}FF>5</color>"));
            var tap = conflict.Find(button).GetComponent<Button>();
            Assert.True(host.Play(() => tap.interactable, StartedGame.Timeout));
            tap.onClick.Invoke();
            Assert.True(host.Play(() => host.SplashRemoved, StartedGame.Timeout));
            return host;
        }

        // With both copies unreadable (the device's broken, the cloud unreachable) the start shows
        // its error and stops there: the launch is given no save.
        [Fact]
        public void With_the_device_save_unreadable_and_the_cloud_unreachable_the_start_stops_at_its_error()
        {
            using (var game = new StartedGame())
            {
                File.WriteAllBytes(game.Host.SavePath, new byte[] { 1, 2, 3 });
                var exceptions = new List<string>();
                Application.LogCallback logged = (message, stack, type) =>
                {
                    if (type == LogType.Exception) exceptions.Add(message);
                };
                Application.logMessageReceived += logged;
                var host = GameHost.Start(Path.GetDirectoryName(Path.GetDirectoryName(game.Host.SavePath)));
                Assert.True(host.Play(() => Object.FindObjectOfType<ModalConfirmWindow>() != null, StartedGame.Timeout));
                var error = Object.FindObjectOfType<ModalConfirmWindow>();
                int frames = 0;
                host.Play(() => ++frames > 60, StartedGame.Timeout);
                Application.logMessageReceived -= logged;

                Assert.Equal(Loc.Get("SaveGameLoadingFailedHeader"), error.transform.Find("header").GetComponent<Text>().text);
                Assert.Empty(exceptions);
                Assert.False(host.InGame);
            }
        }
    }
}
