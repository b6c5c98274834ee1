/*
 * Grants a free wheel of fortune spin on entering the step, then finishes immediately without
 * waiting for the spin to be used.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Facades;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class GiveFreeSpinStep : TutorialStep
    {
        [Inject]
        public LogicWheelOfFortune WheelOfFortune { get; set; }

        public override void OnEnter()
        {
            base.OnEnter();

            WheelOfFortune.GiveFreeSpin();

            Finish();
        }
    }
}
