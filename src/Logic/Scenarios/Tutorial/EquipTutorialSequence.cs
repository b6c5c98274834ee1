/*
 * Declares the equipment-purchase tutorial sequence, which is needed from player level 3 onward.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class EquipTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        [Inject]
        public IRoomManager RoomManager { get; set; }

        public override bool IsNeeded
        {
            get { return (PlayerProfile.level >= 3); }
        }

        public override string Id
        {
            get { return ("TutorBuyEquipQuest"); }
        }

        /// <summary>
        /// Init fails when RoomManager returns no room name for the Club type, so the sequence
        /// cannot start without a club.
        /// </summary>
        public override bool Init()
        {
            var clubName = RoomManager.GetRoomNameOfType(RoomType.Club);
            return clubName != null;
        }
    }
}
