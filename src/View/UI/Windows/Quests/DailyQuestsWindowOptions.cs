/*
 * Empty options type for the daily quests window; it carries no settings.
 */
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Quests
{
    public class DailyQuestsWindowOptions : IWindowOptions { }
}
