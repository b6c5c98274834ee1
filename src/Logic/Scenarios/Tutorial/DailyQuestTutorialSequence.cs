/*
 * Declares the daily-quests tutorial sequence, which is needed only on the exact player level
 * where daily quests start, as set in the balance data.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class DailyQuestTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        [Inject]
        public DataTables DataTables { get; set; }

        public override string Id => "TutorDailyQuests";

        public override bool IsNeeded
        {
            get
            {
                // The check uses equality, not >=, so the sequence is needed on one level only.
                // For example, with a start level of 6 it matches at level 6 and stops matching at
                // level 7.
                return PlayerProfile.level ==
                       DataTables.instance.balanceData.Quests.DailyQuests.startLevel;
            }
        }
    }
}
