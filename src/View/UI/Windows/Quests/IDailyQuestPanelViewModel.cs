/*
 * Declares a panel view model that is told when one daily quest replaces another.
 */
using GalraLio.MyGym.Logic.Quests.DailyQuest;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    public interface IDailyQuestPanelViewModel
    {
        void OnDailyQuestReplaced(DailyQuest oldOne, DailyQuest newOne);
    }
}
