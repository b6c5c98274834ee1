/*
 * Declares the trainers unlock tutorial sequence, which is needed exactly when the trainers
 * feature check returns CanUse. Init is inherited unchanged.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences
{
    public class TrainersTutorialSequence : TutorialSequence
    {
        [Inject]
        public LogicTrainers LogicTrainers { get; set; }

        public override bool IsNeeded => LogicTrainers.CanUseMyFeature.Type == CanUseFeatureResult.ResultType.CanUse;

        public override string Id => "TutorSequenceTrainersUnlock";
    }
}
