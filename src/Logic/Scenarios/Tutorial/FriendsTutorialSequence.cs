/*
 * Declares the friends tutorial sequence, needed from level 5 onward. ExpandTutorialSequence waits
 * for this one to finish before it becomes needed.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class FriendsTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        public override string Id
        {
            get { return ("TutorSequenceFriends"); }
        }
        public override bool IsNeeded
        {
            get { return (PlayerProfile.level >= 5); }
        }
    }
}
