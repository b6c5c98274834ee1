using System;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Serialization;

namespace GalraLio.MyGym.Logic.FacadesBase
{
    /// <summary>
    /// Base of the game's logic services, bound in the game mode context. Prepare starts one
    /// (PreStart, then Start) and announces it with LogicComponentStartedSignal, so that LogicGuard
    /// can hand it OnGameStarted and list it among the persistents; CleanUp runs when the game mode
    /// context is removed.
    /// </summary>
    public abstract class LogicComponent
    {
        [Inject]
        public IInjectionBinder Binder { get; set; }

        [Inject]
        public IAnalytics Analytics { get; set; }

        /// <summary>
        /// The game mode root, so the coroutines of a component stop with the game mode.
        /// </summary>
        [Inject]
        public ICoroutineProvider Coroutiner { get; set; }

        [Inject]
        public SaveRequested SaveRequested { get; set; }

        [Inject]
        public GameModeContextRemoved GameModeContextRemoved { get; set; }

        [Inject]
        public LogicComponentStartedSignal LogicComponentStarted { get; set; }

        public void Prepare()
        {
            PreStart();
            Start();

            GameModeContextRemoved.AddOnce(CleanUp);
            LogicComponentStarted.Dispatch(this);
        }

        protected virtual void PreStart()
        {
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Undoes what PreStart and Start subscribed to.
        /// </summary>
        protected virtual void CleanUp()
        {
        }

        /// <summary>
        /// Called once the save is applied and the game has started; isInitialSave is true on the
        /// first launch with a new save.
        /// </summary>
        public virtual void OnGameStarted(bool isInitialSave)
        {
        }

        protected void ScheduleSave(ScheduledSaveType type = ScheduledSaveType.SaveOnThisFrame)
        {
            SaveRequested.Dispatch(type == ScheduledSaveType.SaveSoon ? SaveType.Soon : SaveType.OnThisFrame);
        }

        /// <summary>
        /// Runs the action after the delay in seconds; a delay of zero waits one frame.
        /// </summary>
        public void DelayedInvoke(Action action, float delay = 0f)
        {
            Coroutiner.DelayedInvoke(action, delay);
        }
    }
}
