using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// A task of the current rank, made from a RankAchievement table row. Iteration tasks count the
    /// steps their events bring; level tasks compare a state of the game (player level, room
    /// expansion, equipment owned...) with the goal. Once the goal is reached the task stays
    /// completed and reports it once to its rank.
    /// </summary>
    public class LogicRankAchievementsTask
    {
        private readonly Action<LogicRankAchievementsTask> onComplete;

        public LogicRankAchievementsTask(RankAchievementsTaskData data, Action<LogicRankAchievementsTask> onComplete)
        {
            this.data = data;
            this.onComplete = onComplete;
        }

        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IRoomManager RoomManager { get; set; }
        [Inject] public IEquipmentManager EquipmentManager { get; set; }
        [Inject] public IPersonManager PersonManager { get; set; }
        [Inject] public IStorage Storage { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; }
        [Inject] public LogicJuiceBar LogicJuiceBar { get; set; }

        public RankAchievementsTaskData data { get; }

        public RankAchievementType type => data.task.type;

        public int id => data.task.id;

        public int reward => data.task.reward;

        /// <summary>
        /// The row's free parameter (a room, a fruit or juice id...); not saved, taken from the
        /// table.
        /// </summary>
        public string parameter { get; set; }

        public bool claimed
        {
            get { return data.claimed; }
            set { data.claimed = value; }
        }

        public bool completed
        {
            get
            {
                if (data.stepsCompleted < data.task.goal && data.type == RankAchievementsTaskData.TaskType.Level)
                    Advance(GetCurrentLevel() - data.stepsCompleted);

                return data.stepsCompleted >= data.task.goal;
            }
        }

        public bool completedAndClaimed => completed && claimed;

        /// <summary>
        /// An iteration task advances by the steps; a level task takes the current level again.
        /// </summary>
        public void CompleteSteps(int steps)
        {
            if (data.type == RankAchievementsTaskData.TaskType.Level)
                steps = GetCurrentLevel() - data.stepsCompleted;

            Advance(steps);
        }

        /// <summary>
        /// The state a level task measures, in the unit of its goal.
        /// </summary>
        public int GetCurrentLevel()
        {
            switch (type)
            {
                case RankAchievementType.ReachLevel:
                    return PlayerProfile.level;
                case RankAchievementType.ExpandGym:
                    return RoomManager.Get(string.IsNullOrEmpty(parameter) ? RoomType.Club : (RoomType) Enum.Parse(typeof(RoomType), parameter)).ExpandLevel;
                case RankAchievementType.OpenSportClub:
                case RankAchievementType.OpenSportRoom:
                    return RoomManager.Get(RoomType.SportClub).ExpandLevel;
                case RankAchievementType.ExpandSportbench:
                    return PersonManager.sportsmenCapacityLevel;
                case RankAchievementType.ReachStyle:
                    return RoomManager.RoomCapacity.GetTotalStylePoints(RoomType.Club, -1);
                case RankAchievementType.GetDailyBonusDay:
                    return LogicQuests.DailyBonus.currentDay;
                case RankAchievementType.ExpandStorage:
                    return DataTables.instance.storageCapacity.Count(row => row.capacity <= Storage.Capacity) - 1;
                case RankAchievementType.BuyEquip:
                    return EquipmentManager.GetEquipmentsCount(id);
                case RankAchievementType.BuyEquipTotal:
                    return EquipmentManager.equipment.Values.Count(e => e.estateType.itemType == EstateType.Subtype.Equipment);
                case RankAchievementType.BuyDecorTotal:
                    return EquipmentManager.equipment.Values.Count(e => e.estateType.itemType == EstateType.Subtype.Decor);
                case RankAchievementType.BuyTree:
                    return LogicJuiceBar.FruitTrees.TryGetValue(DataTables.instance.fruitTrees[id].name, out var tree) && tree.Unlocked ? 1 : 0;
                default:
                    return data.stepsCompleted;
            }
        }

        private void Advance(int steps)
        {
            if (steps <= 0 || data.stepsCompleted >= data.task.goal)
                return;

            data.stepsCompleted = Math.Min(data.task.goal, data.stepsCompleted + steps);

            if (data.stepsCompleted >= data.task.goal)
                onComplete(this);
        }
    }
}
