namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest
{
    /// <summary>
    /// State of the lane quest manager: the tutorial lane, collecting progress on the current lane,
    /// or the cooldown before new quests.
    /// </summary>
    public enum LaneQuestState
    {
        Tutorial,
        ProgressAccumulation,
        WaitForNewQuests
    }
}
