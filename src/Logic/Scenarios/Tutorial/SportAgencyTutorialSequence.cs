/*
 * Declares the sport agency tutorial sequence. It is needed once the player reaches the agency
 * start level from the balance data and the sport club has been expanded at least once. Init also
 * requires a sport club room name.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;
using static GalraLio.MyGym.Data.Room.RoomType;
using GalraLio.MyGym.Logic.Rooms.Types;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class SportAgencyTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public DataTables DataTables { get; set; }

        public override string Id => "TutorSportAgencyQuest";

        private int SportAgencyStartLevel => DataTables.instance.balanceData.Agency.startLevel;

        public override bool IsNeeded
        {
            get
            {
                // Both conditions must hold. For example, with a start level of 7, a level 9
                // player whose SportClubRoom ExpandLevel is 0 does not yet need it.
                return
                    PlayerProfile.level >= SportAgencyStartLevel &&
                    RoomManager.Get<SportClubRoom>().ExpandLevel > 0;
            }
        }

        public override bool Init()
        {
            var clubName = RoomManager.GetRoomNameOfType(SportClub);
            return clubName != null;
        }
    }
}
