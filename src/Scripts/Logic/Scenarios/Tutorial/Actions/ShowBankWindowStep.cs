/*
 * Requests the bank window for the chosen currency with a free amount and the internet check
 * turned off, then finishes right after dispatching.
 */
using HutongGames.PlayMaker;
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;
using Signals = GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class ShowBankWindowStep : TutorialStep
    {
        public CurrencyType Currency;
        public FsmInt FreeAmount;
        
        [Inject]
        public Signals.WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();

            // FreeAmount is a PlayMaker FsmInt, so the value read here is the one it holds when
            // the step is entered.
            WindowWithOptionsRequest.Dispatch(new Bank(), new BankWindowOptions
            {
                Currency = Currency,
                FreeAmount = FreeAmount.Value,
                DoNotCheckInternet = true
            });
            Finish();
        }
    }
}
