/*
 * Declares the second-visitor tutorial sequence, which is needed only while the player is exactly
 * level 2, the level after the initial sequence.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class SecondVisitorTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        public override bool IsNeeded
        {
            get { return (PlayerProfile.level == 2); }
        }

        public override string Id
        {
            get { return ("SecondVisitorTutorialSequence"); }
        }
    }
}
