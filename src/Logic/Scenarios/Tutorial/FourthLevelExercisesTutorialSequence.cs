/*
 * Declares the fourth-level exercises tutorial sequence, which is needed only while the player is
 * exactly level 4.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class FourthLevelExercisesTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }
        
        [Inject]
        public LogicTutorial Tutorial { get; set; }

        public override bool IsNeeded
        {
            // Equality limits this to one level; ThirdLevelExercisesTutorialSequence covers level
            // 3 the same way.
            get { return (PlayerProfile.level == 4); }
        }

        public override string Id
        {
            get { return ("FourthLevelExercisesTutorial"); }
        }

        /// <summary>
        /// Returns false when no club room name is found, which keeps the sequence from starting
        /// without a club.
        /// </summary>
        public override bool Init()
        {
            var clubName = RoomManager.GetRoomNameOfType(RoomType.Club);
            return clubName != null;
        }
    }
}
