/*
 * Declares the first tutorial sequence, which is needed only at player level 1.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class InitialTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        public override bool IsNeeded
        {
            // Because the check is equality, the sequence is no longer needed at level 2, where
            // SecondVisitorTutorialSequence matches instead.
            get { return (PlayerProfile.level == 1); }
        }

        public override string Id
        {
            get { return ("TutorSequenceVisitorQuest"); }
        }
    }
}
