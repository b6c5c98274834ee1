using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Conflicts;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Shop.Facade;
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
    // Job 41: a save asked for by the logic (TransactionalSaveRequested, as a purchase asks) goes
    // through the Saver to WriteSaveCommand, which writes it on the device ("Offline") and then
    // to the cloud ("Online"). The cloud is the game server, which is not rebuilt: its write and
    // read fail, and the conflict solver then keeps the device's save.
    [Collection(EngineCollection.Name)]
    public class SaveTests
    {
        [Fact]
        public void A_transactional_save_is_written_on_the_device_and_with_the_cloud_unreachable_the_device_save_wins()
        {
            using (var game = new StartedGame(level: 3))
            {
                var wallet = game.Get<IWallet>();
                wallet.Add(750.Of<Coins>());
                int coins = wallet.GetAmountOf(CurrencyType.Coins);

                var transaction = new Transaction();
                game.Get<TransactionalSaveRequested>().Dispatch(transaction);
                var saved = transaction.Wait();
                Assert.True(game.RunUntil(() => saved.IsCompleted));
                Assert.True(transaction.IsSuccessful);

                var app = game.Host.AppBinder;
                var pipeline = app.GetInstance<SavePipeline>();
                var device = new LocalSaveData(game.Wait(pipeline.GetSaveModelAsync(app.GetInstance<ISaveIoWorker>("Offline"))));
                var cloud = new RemoteSaveData(game.Wait(pipeline.GetSaveModelAsync(app.GetInstance<ISaveIoWorker>("Online"))));
                Assert.Equal(coins, device.Result.Components.OfType<WalletSaveModel>().Single().Accounts.Single(a => a.Type == CurrencyType.Coins).Amount);
                Assert.True(cloud.HasErrors);
                Assert.Equal(GenericNetworkStatus.ConnectionFailed, app.GetInstance<INetworkStatusChecker>().CachedStatus);

                var solved = app.GetInstance<IAutoConflictSolver>().Solve(device, cloud);

                Assert.Equal(ConflictSolveStatus.Solved, solved.Status);
                Assert.Same(device, solved.Result);
            }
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
