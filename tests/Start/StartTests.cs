/*
 * Starts the game through the host on a fresh temporary folder, checks that the first start writes
 * a save, then restarts on that folder to check that coins and level carry over.
 */
using System;
using System.IO;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.Utils;
using MyGym.Host;
using Xunit;

namespace MyGym.Tests.Start
{
    // The program starts as the host starts it; the next start loads the save.
    [Collection(EngineCollection.Name)]
    public class StartTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder from a new
        /// Guid.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mygym-start-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void A_first_start_on_a_fresh_data_folder_reaches_the_game_and_writes_a_save()
        {
            var host = GameHost.Start(folder);

            Assert.True(host.Play(() => host.InGame && File.Exists(host.SavePath), Timeout));
            Assert.True(host.Game.IsFirstSession);
        }

        [Fact]
        public void The_next_start_loads_the_save_with_the_players_coins_and_level()
        {
            var first = GameHost.Start(folder);
            Assert.True(first.Play(() => first.InGame && File.Exists(first.SavePath), Timeout));
            // The save's time is taken before the coins change, so the wait below can tell when a
            // newer save is written.
            var saved = File.GetLastWriteTimeUtc(first.SavePath);
            var wallet = first.Get<IWallet>();
            wallet.Add(750.Of<Coins>());
            int coins = wallet.GetAmountOf(CurrencyType.Coins);
            int level = first.Get<IPlayerProfileManager>().level;
            // Without this wait, the second start could load the save from before the 750 coins
            // were added.
            Assert.True(first.Play(() => File.GetLastWriteTimeUtc(first.SavePath) > saved, Timeout));

            var second = GameHost.Start(folder);
            Assert.True(second.Play(() => second.InGame, Timeout));

            Assert.False(second.Game.IsFirstSession);
            Assert.Equal(coins, second.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
            Assert.Equal(level, second.Get<IPlayerProfileManager>().level);
        }

        public void Dispose()
        {
            GameHost.Quit();
            try
            {
                // An IOException here is ignored, so a failed cleanup does not fail the test.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
