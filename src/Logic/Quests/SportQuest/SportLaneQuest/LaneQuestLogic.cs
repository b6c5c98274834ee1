/*
 * Holds one lane quest's state, that state's timer, a flag for failed progress accumulation and
 * the count of its quests, on top of the quest list from QuestScope.
 */
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Core.Timer;


namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest
{
    public class LaneQuestLogic : QuestScope<SingleSportLaneQuest, SportLaneQuestData>
    {
        public LaneQuestState State { get; set; }
        public TimerFloat CurrentStateTimer { get; set; }
        public bool IsLastProgressAccumulationFailed { get; set; }

        public float QuestsCount { get { return quests.Count; } }
    }
}
