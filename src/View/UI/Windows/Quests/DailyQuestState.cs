/*
 * Numbers the daily quest states from New at 0 to ReadyToClaim at 3.
 */
namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    public enum DailyQuestState
    {
        New = 0,

        InProgress = 1,

        Cooldown = 2,

        ReadyToClaim = 3
    }
}
