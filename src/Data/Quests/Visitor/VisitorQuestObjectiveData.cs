/*
 * Visitor objective: exercise type and exercise, equipment upgrade level, objective kind (None
 * until set), and accumulated experience and coin rewards.
 */
using UnityEngine;

namespace GalraLio.MyGym.Data.Quests.Visitor
{
    public class VisitorQuestObjectiveData : BaseQuestObjectiveData
    {
        #region Fields
        public ExerciseType exerciseType;
        public Exercise exercise;
        public int equipmentUpgradeLevel;
        public VisitorQuestType type = VisitorQuestType.None;

        public int accumulatedExperienceReward;
        public int accumulatedCoinsReward;
        #endregion
    }
}
