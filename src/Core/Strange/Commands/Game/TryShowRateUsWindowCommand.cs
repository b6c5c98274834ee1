/*
 * Requests the rate-us window only when four conditions hold: the player has reached the
 * configured level, no tutorial is running, the game has started and the player has not rated yet.
 * While waiting, the command listens to the window-closed signal. A RateUs close removes the
 * listener and releases the command.
 */
using strange.extensions.command.impl;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Core.Strange.Commands.Game
{
    public class TryShowRateUsWindowCommand : Command
    {
        [Inject] public WindowRequestSignal WindowRequestSignal { get; set; }
        [Inject] public DataTables DataTables { get; set; }
        [Inject] public ILogicPlayerProfile PlayerProfile { get; set; }
        [Inject] public LogicTutorial LogicTutorial { get; set; }
        [Inject] public GalraLio.MyGym.Logic.Core.Game Game { get; set; }
        [Inject] public WindowClosed WindowClosed { get; set; }
        
        public override void Execute()
        {
            // Retained before the listener is added; the else branch removes the listener and
            // releases at once.
            Retain();

            WindowClosed.AddListener(OnWindowClosed);
            var balance = DataTables.instance.balanceData;
            // All four conditions must hold. For example, a player at the threshold level during a
            // running tutorial gets no window.
            if (PlayerProfile.level >= balance.Constants.showRateUsLevel
                && !LogicTutorial.IsAnyTutorialRunning
                && Game.HasStarted
                && !PlayerProfile.alreadyRateUs)
            {
                WindowRequestSignal.Dispatch(new RateUs());
            }
            else
            {
                WindowClosed.RemoveListener(OnWindowClosed);
                Release();
            }
        }
        
        /// <summary>
        /// Closes of other window types are ignored, so the command stays retained until a RateUs
        /// window closes.
        /// </summary>
        private void OnWindowClosed(WindowType windowTypes)
        {
            if (windowTypes is RateUs)
            {
                WindowClosed.RemoveListener(OnWindowClosed);
                Release();
            }
        }
    }
}
