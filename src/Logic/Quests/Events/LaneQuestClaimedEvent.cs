using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest;

namespace GalraLio.MyGym.Logic.Quests.Events
{
    /// <summary>
    /// Raised when a quest of a sport lane is claimed; carries the lane and the quest's index in it.
    /// </summary>
    public class LaneQuestClaimedEvent : StaticEvent<LaneQuestClaimedEvent.Delegate, LaneQuestLogic, int>
    {
        public delegate void Delegate(LaneQuestLogic laneQuest, int questIndex);
    }
}
