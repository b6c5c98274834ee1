using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using MyGym.Host.Scenes;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace MyGym.Host
{
    /// <summary>
    /// Does the Unity player's part: sets the data folders, registers the scenes and prefabs, loads
    /// the loader scene and runs frames. The host program and the tests start the game through it.
    /// </summary>
    public sealed class GameHost
    {
        public const float FrameTime = 1f / 30f;

        private readonly Stopwatch clock = Stopwatch.StartNew();

        private GameHost(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        public string DataFolder { get; }

        /// <summary>Application.persistentDataPath: the save and the PlayerPrefs.</summary>
        public string PersistentDataPath => Path.Combine(DataFolder, "persistent");

        /// <summary>The save the game writes (persistentDataPath/savegame.dat).</summary>
        public string SavePath => Path.Combine(PersistentDataPath, "savegame.dat");

        /// <summary>When the host started (UTC).</summary>
        public DateTime StartTime { get; } = DateTime.UtcNow;

        /// <summary>Taps what the start shows (see Player).</summary>
        public Player Player { get; } = new Player();

        public int Frames { get; private set; }

        /// <summary>Frames follow the real clock (30 a second), as on a device; otherwise they run as fast as they can.</summary>
        public bool RealTime { get; set; }

        /// <summary>The app context's binder (it holds the app-wide bindings), once AppRoot has started it.</summary>
        public IInjectionBinder AppBinder => (Object.FindObjectOfType<AppRoot>()?.context as MVCSContext)?.injectionBinder;

        /// <summary>The City1 scene's context binder, once the scene is loaded.</summary>
        public IInjectionBinder GameBinder => (Object.FindObjectOfType<GameModeRoot>()?.context as GameModeContext)?.Binder;

        /// <summary>The game's Game (its state and mode), once City1 is loaded (the app context is mapped by then).</summary>
        public Game Game => GameBinder != null ? AppBinder.GetInstance<Game>() : null;

        /// <summary>True once the game has switched to its Game state.</summary>
        public bool InGame => Game?.HasStarted == true;

        /// <summary>
        /// True once the start sequence has removed the loading splash (after the legal check, the ads,
        /// the network session and the scene build); offers, tutorials and news come next.
        /// </summary>
        public bool SplashRemoved => InGame && GameObject.Find(LoaderScene.SplashName) == null;

        /// <summary>An instance of the City1 scene's context (its logic, wallet, profile...).</summary>
        public T Get<T>() => GameBinder.GetInstance<T>();

        /// <summary>
        /// Forgets the previous run and loads the loader scene over the data folder; clockOffsetHours
        /// moves the game's clock ahead (as if that long had passed since the last run).
        /// </summary>
        public static GameHost Start(string dataFolder, float clockOffsetHours = 0f)
        {
            var host = new GameHost(Path.GetFullPath(dataFolder));
            Quit();
            Engine.Reset();
            Engine.SetDataFolders(host.PersistentDataPath, Path.Combine(host.DataFolder, "cache"));
            GameScenes.Register();
            LoaderScene.ClockOffsetHours = clockOffsetHours;
            SceneManager.LoadScene(LoaderScene.Name);
            return host;
        }

        /// <summary>
        /// Ends a run as closing the app does: every object of the loaded scenes is destroyed (their
        /// OnDisable and OnDestroy run, so they let go of the game's static events).
        /// </summary>
        public static void Quit()
        {
            var roots = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++) roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
            roots.AddRange(Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject));
            foreach (var root in roots.Distinct())
            {
                if (root != null) Object.DestroyImmediate(root);
            }
        }

        /// <summary>
        /// One frame, then a pause so the game's background work (file and network I/O) can move on:
        /// to the frame's due time in real time, else a millisecond.
        /// </summary>
        public void Frame()
        {
            Engine.Frame(FrameTime);
            Frames++;
            var due = TimeSpan.FromSeconds(Frames * FrameTime) - clock.Elapsed;
            Thread.Sleep(RealTime && due > TimeSpan.Zero ? due : TimeSpan.FromMilliseconds(1));
        }

        /// <summary>Runs frames until `done`, the game quits or the real time runs out; true if done.</summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var started = Stopwatch.StartNew();
            while (!done())
            {
                if (started.Elapsed > timeout || Engine.QuitRequested) return done();
                Frame();
            }

            return true;
        }

        /// <summary>Runs frames as RunUntil does, the player tapping what is shown before each frame.</summary>
        public bool Play(Func<bool> done, TimeSpan timeout)
        {
            return RunUntil(() =>
            {
                Player.Look();
                return done();
            }, timeout);
        }

        /// <summary>The frames run, the game state, the player's level and money, and the save.</summary>
        public string Report()
        {
            var report = $"Host: {Frames} frames; game state: {(InGame ? "Game" : "not started")}";
            if (InGame)
            {
                var wallet = Get<IWallet>();
                report += $"; player level {Get<IPlayerProfileManager>().level}, coins {wallet.GetAmountOf(CurrencyType.Coins)}, fitbucks {wallet.GetAmountOf(CurrencyType.FitBucks)}";
            }

            var save = new FileInfo(SavePath);
            return report + (save.Exists ? $"; save {save.FullName} ({save.Length} bytes, written {save.LastWriteTime:HH:mm:ss})" : "; no save written");
        }
    }
}
