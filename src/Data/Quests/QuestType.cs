namespace GalraLio.MyGym.Data.Quests
{
    /// <summary>
    /// Which family a quest belongs to; fixed by the data class of the quest.
    /// </summary>
    public enum QuestType
    {
        Visitor,
        Sport,
        Juice,
        Daily
    }
}
