/*
 * A PlayMaker state action that, on entry, stops the Scenario on the FSM's own object and then
 * finishes itself.
 */
using GalraLio.MyGym.Core.Strange.PlayMaker;
using HutongGames.PlayMaker;

namespace GalraLio.MyGym.Logic.Scenarios.CutScenes
{
    public class FinishScenario : InjectableFsmStateAction
    {
        public override void OnEnter()
        {
            base.OnEnter();

            Fsm.GameObject.GetComponent<Scenario>().Finish();

            Finish();
        }
    }
}
