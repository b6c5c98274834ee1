/*
 * Runs the sport lane quest manager for the tutorial. Start resumes saved data still marked
 * Tutorial, or else builds a one-quest save. It then loads the quest from that data and listens
 * for claims. When every quest of the lane is claimed, it raises onStateCompleted; Release removes
 * the claim listener.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Quests.Base;

namespace GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Manager
{
    /// <summary>
    /// The first lane, played in the sport club tutorial: one quest asking for one sportsman of
    /// the first type that can be trained. Claiming it ends the state; the cooldown after it is the
    /// short after-tutorial one.
    /// </summary>
    public class LaneQuestManagerTutorialState : LaneQuestManagerState
    {
        public override string DebugStateName => "Tutorial";

        public override void Start(LaneQuestSaveModel oldData)
        {
            // Only a save still marked Tutorial is resumed; a null save or one in another state
            // starts a fresh tutorial quest.
            persistentData = oldData != null && oldData.questState == LaneQuestState.Tutorial
                ? oldData
                : GenerateTutorialPersistentData();

            // persistentData must be set before the quest is loaded from it. base.Start still
            // receives the original oldData.
            LoadQuestFromPersistent();
            QuestClaimed.AddListener(OnQuestClaim);

            base.Start(oldData);
        }

        public override void Release()
        {
            QuestClaimed.RemoveListener(OnQuestClaim);
            base.Release();
        }

        private void OnQuestClaim(BaseQuestLogic<SingleSportLaneQuest, SportLaneQuestData> quest)
        {
            // Checks the whole lane list, so with the single tutorial quest, one claim ends the
            // state.
            if (LaneQuestLogic.GetQuestList().All(q => q.Claimed))
                onStateCompleted.Invoke();
        }

        private LaneQuestSaveModel GenerateTutorialPersistentData()
        {
            // The exercise with the lowest leverRequired. First throws if sportExercises is empty.
            // Its trainTo gives the sportsman type the quest asks for.
            var firstExercise = DataTables.instance.sportExercises.OrderBy(e => e.leverRequired).First();
            var objectives = new List<SportObjectiveData>
            {
                new SportObjectiveData { sportsmanType = firstExercise.trainTo, iterationsGoal = 1 }
            };

            var questData = GenerateQuestDataFromObjectives(objectives);
            // The tutorial quest always takes the first quest type id.
            questData.questTypeId = QuestTypeIds[0];

            // Marked as a first enter in the Tutorial state, with one quest and one row of
            // objectives that line up by index.
            return new LaneQuestSaveModel
            {
                firstEnter = true,
                questState = LaneQuestState.Tutorial,
                questDatas = new[] { questData },
                objectiveDatas = new[] { objectives.ToArray() },
            };
        }
    }
}
