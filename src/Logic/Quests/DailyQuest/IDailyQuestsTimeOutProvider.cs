namespace GalraLio.MyGym.Logic.Quests.DailyQuest
{
    /// <summary>
    /// How long a claimed daily task rests, in seconds, before it is replaced by a new one.
    /// </summary>
    public interface IDailyQuestsTimeOutProvider
    {
        float GetTimeOutAfter(DailyQuest quest);
    }
}
