using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Host;
using Xunit;

namespace MyGym.Tests.Start
{
    /// <summary>
    /// The game started as the host starts it, in a fresh data folder, through its start sequence:
    /// the player has accepted the legal windows, the start has written its save and removed the
    /// splash, the game is in its Game state and what the start showed is over. Given a level and
    /// money, the player comes from a save holding them: in the first run the player gains the
    /// experience the level starts at and the wallet is loaded with the money, the game saves, and
    /// it is started again on that save.
    /// </summary>
    internal sealed class StartedGame : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        private readonly Action onStart;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mygym-game-" + Guid.NewGuid().ToString("N"));

        public StartedGame() : this(null)
        {
        }

        /// <summary>onStart runs right after each start of the app, before its first frame (to register prefabs).</summary>
        public StartedGame(Action onStart) : this(onStart, 0f)
        {
        }

        private StartedGame(Action onStart, float clockHours)
        {
            this.onStart = onStart;
            Host = GameHost.Start(folder, clockHours);
            onStart?.Invoke();
            Assert.True(Host.Play(() => Host.SplashRemoved && File.Exists(Host.SavePath), Timeout), "The game did not start.");
            Settle();
        }

        /// <summary>clockHours moves the game's clock of both starts by that many hours from now.</summary>
        public StartedGame(int level, int coins = 0, int fitBucks = 0, int platinum = 0, Action onStart = null, float clockHours = 0f) : this(onStart, clockHours)
        {
            // The player goes through the first tutorial, then reaches the level as by play (the game
            // opens what its level-ups open).
            Assert.True(RunUntil(() => !Get<LogicTutorial>().IsAnyTutorialRunning), "The first tutorial did not end.");
            var profile = (LogicPlayerProfileBase) Get<IPlayerProfileManager>();
            profile.AddExperience(profile.expLevels.GetPrevExpThreshold(level) - profile.experience);
            ((IPersistent<WalletSaveModel>) Get<IWallet>()).Deserialize(new WalletSaveModel
            {
                Accounts = new List<AccountSaveModel>
                {
                    new AccountSaveModel { Type = CurrencyType.Coins, Amount = coins },
                    new AccountSaveModel { Type = CurrencyType.FitBucks, Amount = fitBucks },
                    new AccountSaveModel { Type = CurrencyType.Platinum, Amount = platinum }
                }
            });
            ComeBack(clockHours);
        }

        public GameHost Host { get; private set; }

        /// <summary>
        /// The app is closed and started again on the same data folder (its save), hoursLater as
        /// the game's clock tells.
        /// </summary>
        public void Restart(float hoursLater = 0f)
        {
            Host = GameHost.Start(folder, hoursLater);
            onStart?.Invoke();
            Assert.True(Host.Play(() => Host.SplashRemoved, Timeout), "The game did not start again.");
            Settle();
        }

        /// <summary>The game saves, and the app is closed and started again on that save hoursLater.</summary>
        public void ComeBack(float hoursLater = 0f)
        {
            var written = File.GetLastWriteTimeUtc(Host.SavePath);
            Get<SaveRequested>().Dispatch(SaveType.Immediate);
            Assert.True(RunUntil(() => File.GetLastWriteTimeUtc(Host.SavePath) > written), "The game did not save.");
            Restart(hoursLater);
        }

        public GUIRoot Gui => GUIRoot.instance;

        /// <summary>
        /// Runs until what the game shows is over (after a start: the offer, the tutorial's window,
        /// the camera's flight to the mailbox and the news, each closed by the player): no window
        /// open and no camera flight for a second.
        /// </summary>
        public void Settle()
        {
            int quiet = 0;
            Assert.True(RunUntil(() =>
            {
                quiet = Gui.windows.GetCurrentType() is NoWindow && !CameraController.instance.IsAutoMoving ? quiet + 1 : 0;
                return quiet >= 30;
            }), "The game did not settle.");
        }

        /// <summary>An instance of the game's context (its logic, signals...).</summary>
        public T Get<T>() => Host.Get<T>();

        /// <summary>Runs frames (the player tapping what the game shows) until `done`.</summary>
        public bool RunUntil(Func<bool> done) => Host.Play(done, Timeout);

        /// <summary>Runs frames until the game's task ends and gives its result.</summary>
        public T Wait<T>(Task<T> task)
        {
            Assert.True(RunUntil(() => task.IsCompleted), "The game's task did not end.");
            return task.Result;
        }

        public void Dispose()
        {
            GameHost.Quit();
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
