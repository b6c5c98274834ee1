/*
 * Base class for runnable scenarios. Finish asks the injected runner to stop this scenario by its
 * Id, which destroys its object.
 */
using strange.extensions.mediation.impl;

namespace GalraLio.MyGym.Logic.Scenarios
{
    public abstract class Scenario : strange.extensions.mediation.impl.View
    {
        [Inject] public IScenarioRunner ScenarioRunner { get; set; }
        public abstract string Id { get; }

        public void Finish()
        {
            ScenarioRunner.Stop(Id);
        }
    }
}
