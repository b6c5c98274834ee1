/*
 * Saved progress for one rank achievement task: its table row, steps completed and claim flag. The
 * type property classes a task as Level or Iteration by whether its achievement type is in a
 * static set, and any type outside that set counts as Iteration. The first constructed instance
 * fills the set, and every instance shares it.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Storables;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RankAchievementsTaskData
    {
        public enum TaskType
        {
            Level,
            Iteration
        }

        [JsonProperty]
        public global::GalraLio.MyGym.Data.RankAchievement.RankAchievementTableData task;
        [JsonProperty]
        public int stepsCompleted;
        [JsonProperty]
        public bool claimed;

        public RankAchievementsTaskData()
        {
            InitLevelTasks();
        }

        /// <summary>
        /// Reads task.type, so task must be non-null whenever this is read.
        /// </summary>
        public TaskType type
        {
            get
            {
                return levelTasks.ContainsKey(task.type) ? TaskType.Level : TaskType.Iteration;
            }
        }
       

        /// <summary>
        /// Only the keys are used; all the values are true.
        /// </summary>
        private static Dictionary<RankAchievement.RankAchievementType, bool> levelTasks = new Dictionary<RankAchievement.RankAchievementType, bool>();
        
        private void InitLevelTasks()
        {
#region InitLevelTasks
            // This guard stops later instances from adding the same keys again, which would make
            // Dictionary.Add throw.
            if (levelTasks.Count > 0)
                return;

            levelTasks.Add(RankAchievement.RankAchievementType.ExpandGym, true);
            levelTasks.Add(RankAchievement.RankAchievementType.ReachLevel, true);
            levelTasks.Add(RankAchievement.RankAchievementType.ReachStyle, true);
            levelTasks.Add(RankAchievement.RankAchievementType.GetDailyBonusDay, true);
            levelTasks.Add(RankAchievement.RankAchievementType.ExpandStorage, true);
            levelTasks.Add(RankAchievement.RankAchievementType.OpenSportClub, true);
            levelTasks.Add(RankAchievement.RankAchievementType.OpenSportRoom, true);
            levelTasks.Add(RankAchievement.RankAchievementType.ExpandSportbench, true);
            levelTasks.Add(RankAchievement.RankAchievementType.BuyEquip, true);
            levelTasks.Add(RankAchievement.RankAchievementType.BuyEquipTotal, true);
            levelTasks.Add(RankAchievement.RankAchievementType.BuyDecorTotal, true);
            levelTasks.Add(RankAchievement.RankAchievementType.BuyTree, true);
#endregion
        }
    }
    
}
