/*
 * Gives the delay in seconds before a daily quest times out, ramping up with the player's level
 * above the daily quest start level.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Base;
using UnityEngine.Assertions;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest
{
    public class DailyQuestsTimeOutProvider : IDailyQuestsTimeOutProvider
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public DataTables DataTables { get; set; }


        /// <summary>
        /// The DailyQuest type and the start level itself get 0. The next four levels get 5, 15, 20
        /// and 40 minutes, and any other level gets 60. Example: with start level 5, player level 7
        /// gives 15 * 60 = 900 seconds.
        /// </summary>
        public float GetTimeOutAfter(DailyQuest quest)
        {
            if (quest.DailyQuestType == Data.Quests.DailyQuest.DailyQuestType.DailyQuest)
            {
                return 0f;
            }

            int startLevel = DataTables.balanceData.Quests.DailyQuests.startLevel;
            if (PlayerProfile.level == startLevel)
            {
                return 0f;
            }

            int timeOutInMin = 60;

            if (PlayerProfile.level == startLevel + 1)
            {
                timeOutInMin = 5;
            }
            else if (PlayerProfile.level == startLevel + 2)
            {
                timeOutInMin = 15;
            }
            else if (PlayerProfile.level == startLevel + 3)
            {
                timeOutInMin = 20;
            }
            else if (PlayerProfile.level == startLevel + 4)
            {
                timeOutInMin = 40;
            }

            return timeOutInMin * 60f;
        }
    }
}
