/*
 * Declares a tutorial sequence whose need is not derived from level or rooms. It reads the
 * LinaGymTutorialNeeded flag directly from the injected shared tutorial state.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class LinaGymTutorialSequence : TutorialSequence
    {
        [Inject]
        public TutorialSharedState TutorialSharedState { get; set; }
        
        public override bool IsNeeded
        {
            get { return TutorialSharedState.LinaGymTutorialNeeded; }
        }

        public override string Id
        {
            get { return ("LinaGymTutorialSequence"); }
        }
    }
}
