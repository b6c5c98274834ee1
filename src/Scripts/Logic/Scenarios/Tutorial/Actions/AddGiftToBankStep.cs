/*
 * Sets options on the HUD button for the chosen currency so its bank window opens with a free
 * amount and the internet check disabled, then finishes at once. OnExit replaces those options
 * with ones that have no free amount and the check re-enabled.
 */
using HutongGames.PlayMaker;
using System.Linq;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class AddGiftToBankStep : TutorialStep
    {
        public CurrencyType Currency;
        public FsmInt FreeAmount;

        private CurrencyHudButton currencyHudButton;

        public override void OnEnter()
        {
            base.OnEnter();

            // First throws if no currency HUD button matches Currency. The button is kept so that
            // OnExit resets the same instance.
            currencyHudButton =
                Presenter.gui.hud.GetAll<CurrencyHudButton>()
                    .First(button => button.Currency == Currency);

            currencyHudButton.Options = new BankWindowOptions
            {
                Currency = Currency,
                FreeAmount = FreeAmount.Value,
                DoNotCheckInternet = true
            };

            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();

            currencyHudButton.Options = new BankWindowOptions
            {
                Currency = Currency,
                DoNotCheckInternet = false
            };
        }
    }
}
