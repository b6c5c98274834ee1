/*
 * Declares the third-level exercises tutorial sequence, which is needed only while the player is
 * exactly level 3.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class ThirdLevelExercisesTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }
        
        [Inject]
        public LogicTutorial Tutorial { get; set; }

        public override bool IsNeeded
        {
            // At level 4 this returns false, and FourthLevelExercisesTutorialSequence matches
            // instead.
            get { return (PlayerProfile.level == 3); }
        }

        public override string Id
        {
            get { return ("ThirdLevelExercisesTutorial"); }
        }

        /// <summary>
        /// Init fails when no Club room name exists, so the sequence does not start without a club.
        /// </summary>
        public override bool Init()
        {
            var clubName = RoomManager.GetRoomNameOfType(RoomType.Club);
            return clubName != null;
        }
    }
}
