namespace GalraLio.MyGym.Logic.Quests.DailyQuest.Types
{
    /// <summary>
    /// Outcome of a daily task's hint: whether it showed the player where to go, and otherwise the
    /// text to show instead.
    /// </summary>
    public class QuestHintResult
    {
        public static QuestHintResult Ok => new QuestHintResult(true, null);

        public static QuestHintResult Error => new QuestHintResult(false, "dailyQuestHintNotAvailable");

        public QuestHintResult(bool hintPerformed, string errorLocId)
        {
            HintPerformed = hintPerformed;
            ErrorLocId = errorLocId;
        }

        public bool HintPerformed { get; }

        public string ErrorLocId { get; }
    }
}
