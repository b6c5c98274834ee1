/*
 * Tracks the global game state, play mode, read-only flag and application pause, and reports the
 * state and mode to Crashlytics. Listeners registered in Init update the state and count entries
 * into the Game state. The pause handler times how long the app stays paused and dispatches a full
 * reload when a pause during play exceeds the balance threshold.
 */
using Fabric.Crashlytics;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Logic.Core
{
    public class Game
    {
        [Inject]
        public SwitchGameState SwitchGameState { get; set; }

        [Inject]
        public ReloadGameCompletely ReloadGameCompletely { get; set; }

        [Inject]
        public ApplicationPausedSignal ApplicationPausedSignal { get; set; }

        public bool IsReadOnly { get; private set; }
        public int GameStateGameCount { get; private set; }
        public bool HasStarted => state == GameState.Game;

        public GameMode Mode { get; set; } = GameMode.MainGame;
        public bool IsInMainMode => Mode == GameMode.MainGame;
        public bool IsInDemoMode => Mode == GameMode.DemoLevel;


        private GameState state;

        public void SwitchToReadOnly()
        {
            IsReadOnly = true;
        }

        [PostConstruct]
        public void Init()
        {
            SwitchGameState.AddListener(OnGameStateChanged);
            ApplicationPausedSignal.AddListener(OnApplicationPausedSignal);
        }

        private void OnGameStateChanged(GameState gameState)
        {
            // Repeated signals for the current state are ignored, so the counter grows only on a
            // real change into Game.
            if (state != gameState)
            {
                if (gameState == GameState.Game)
                {
                    GameStateGameCount++;
                }

                state = gameState;

                Crashlytics.SetKeyValue("GlobalState", gameState.ToString());

                // Entering Game while already paused restarts the timer, so only paused time spent
                // in Game counts toward a reload.
                if (state == GameState.Game && IsGamePaused)
                {
                    pauseStartTime = UnityEngine.Time.realtimeSinceStartup;
                }
            }
        }

        public void SwitchGameMode(GameMode gameMode)
        {
            Mode = gameMode;
            Crashlytics.SetKeyValue("GameMode", gameMode.ToString());
        }

        public bool IsGamePaused { get; protected set; }

        private float pauseStartTime;

        public bool NoReloadAfterPause { get; set; }
        public bool IsFirstSession { get; set; }

        private void OnApplicationPausedSignal(bool pause)
        {
            var curTime = UnityEngine.Time.realtimeSinceStartup;

            if (pause)
            {
                // A second pause keeps the first start time instead of resetting it.
                if (IsGamePaused)
                {
                    UnityEngine.Debug.LogWarning("Pause event received while already in pause!");
                    return;
                }
                IsGamePaused = true;
                pauseStartTime = curTime;
            }
            else
            {
                if (!IsGamePaused)
                {
                    UnityEngine.Debug.LogWarning("Unpause event received while already in pause!");
                    return;
                }

                // Outside the Game state, or with NoReloadAfterPause set, resuming only clears the
                // pause flag.
                if (state == GameState.Game && !NoReloadAfterPause)
                {
                    var pauseDuration = curTime - pauseStartTime;
                    // realtimeSinceStartup going backwards is clamped to a zero pause length.
                    if (pauseDuration < 0)
                    {
                        UnityEngine.Debug.LogWarning($"Time was gone backwards while game was on pause! Using zero delta. Pause start: {pauseStartTime}, pause end: {curTime}");
                        pauseDuration = 0;
                    }

                    // The comparison is strict: with a threshold of 300 seconds, a 300-second
                    // pause does not reload and a 301-second one does.
                    if (pauseDuration > DataTables.instance.balanceData.GameCore.reloadGamePauseTime.TotalSeconds)
                    {
                        ReloadGameCompletely.Dispatch();
                    }
                }

                // Cleared even after a reload is dispatched.
                IsGamePaused = false;
            }
        }
    }

}
