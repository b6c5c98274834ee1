/*
 * Declares the sport club opening tutorial sequence, which is needed while the SportClubRoom
 * expand level is exactly 1. Init requires a sport club room name and then listens for room
 * unlocks. A sport club unlock makes LogicTutorial start the needed sequences again. Both
 * listeners are dropped when the game mode context is removed.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Rooms.Facade;
using static GalraLio.MyGym.Data.Room.RoomType;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Tutorial;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences
{
    public class SportClubTutorialSequence : TutorialSequence
    {
        [Inject]
        public LogicTutorial LogicTutorial { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public GameModeContextRemoved GameModeContextRemoved { get; set; }

        public override string Id => "TutorSequenceSportClubOpen";

        public override bool IsNeeded => RoomManager.Get<SportClubRoom>().ExpandLevel == 1;

        private void OnRoomUnlock(RoomType type)
        {
            if (type == SportClub) LogicTutorial.StartNeededSequences();
        }

        /// <summary>
        /// Set by Init from RoomManager; when it is null, Init returns false before any listener is
        /// added.
        /// </summary>
        private string sportClubRoomName;

        public override bool Init()
        {
            sportClubRoomName = RoomManager.GetRoomNameOfType(SportClub);
            if (sportClubRoomName == null) return false;
                
            RoomManager.OnRoomUnlockComplete += OnRoomUnlock;
            GameModeContextRemoved.AddListener(CleanUp);
            return true;
        }

        private void CleanUp()
        {
            GameModeContextRemoved.RemoveListener(CleanUp);
            RoomManager.OnRoomUnlockComplete -= OnRoomUnlock;
        }
    }
}
