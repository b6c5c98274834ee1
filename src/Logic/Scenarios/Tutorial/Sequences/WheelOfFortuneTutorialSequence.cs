using GalraLio.MyGym.Logic.Facades;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences
{
    /// <summary>
    /// Introduces the wheel of fortune once the player reaches its unlock level; its steps give
    /// the player a free spin.
    /// </summary>
    public class WheelOfFortuneTutorialSequence : TutorialSequence
    {
        [Inject]
        public LogicWheelOfFortune WheelOfFortune { get; set; }

        public override string Id => "TutorSequenceWheelOfFortune";

        public override bool IsNeeded => WheelOfFortune.IsAvailable;
    }
}
