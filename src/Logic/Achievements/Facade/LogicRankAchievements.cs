/*
 * Keeps a rank-based achievement ladder: each rank has a set of tasks built from the rank rows of
 * the achievements table, and game events feed progress into those tasks. The static events
 * subscribed in PreStart route through the Increment helpers to every live task of a matching
 * type, id or parameter. A completed task reports analytics and a social-network achievement
 * through OnComplete. Claiming a task grants FitBucks, and once every task is claimed the rank
 * goes up and a fresh task set is built for the new rank. The save model stores the current rank
 * and the live tasks' data, and load hooks rebuild tasks only in main mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Social.Networks;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Achievements.Facade
{
    public class LogicRankAchievements : LogicComponent<PresentationRankAchievements, LogicRankAchievements>, IPersistent<RankAchievementsSaveModel>
    {
        private RankAchievementsSaveModel data;

        /// <summary>
        /// Live tasks of the current rank only; they are cleared and rebuilt on each rank-up and
        /// copied into the save model by Serialize.
        /// </summary>
        public List<LogicRankAchievementsTask> tasks = new List<LogicRankAchievementsTask>();

        /// <summary>
        /// Highest rank present in the achievements table, set in Start; GoNextRank stops advancing
        /// once currentRank reaches it.
        /// </summary>
        private int maxRank;

        [Inject]
        public Game Game { get; set; }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public AchievementComplete AchievementComplete { get; set; }

        [Inject]
        public AchievementClaimed AchievementClaimed { get; set; }

        [Inject]
        public RankUpdated RankUpdated { get; set; }
        
        [Inject]
        public ISocialManager SocialManager { get; set; }
        
        [Inject]
        public IRewarder Rewarder { get; set; }

        private bool bannerOn
        {
            set { SetBannerOn(value); }
        }

        /// <summary>
        /// Counts claimed tasks, not completed ones, over all live tasks: for example, 5 tasks with
        /// 2 claimed gives "2/5".
        /// </summary>
        public string completedRatio => GetCompletedRatio();
        
        public int completedCount => tasks.Count(t => t.completed);
        
        public int claimedCount => tasks.Count(t => t.claimed);
        
        public string rankName => GetRankName();

        /// <summary>
        /// Reads 0 while no save model exists yet.
        /// </summary>
        public int currentRank => data?.currentRank ?? 0;
        
        public int UnlockLevel => 0;
        
        public Priority LoadPriority => Priority.Simple;
        
        /// <summary>
        /// Every subscription here has a matching removal in CleanUp, so each handler stays
        /// registered only for the component's lifetime.
        /// </summary>
        protected override void PreStart()
        {
            StaticEvent<EquipDecorPurchase.Delegate, EstateType>.Event += PurchaseEquipDecor;
            StaticEvent<EarnCoins.Delegate, int>.Event += EarnCoins;
            StaticEvent<CompleteDailyActivity.Delegate>.Event += CompleteDailyActivity;
            StaticEvent<TrainVisitor.Delegate>.Event += TrainVisitor;
            StaticEvent<WatchAd.Delegate>.Event += WatchAd;
            StaticEvent<CompleteLaneQuest.Delegate>.Event += CompleteLaneQuest;
            StaticEvent<BuySportsman.Delegate>.Event += BuySportsman;
            StaticEvent<SellSportsman.Delegate>.Event += SellSportsman;
            StaticEvent<BuySportResource.Delegate,SportResourceShopItem>.Event += BuySportResource;
            StaticEvent<MakeJuice.Delegate,StorableType>.Event += MakeJuice;
            StaticEvent<HarvestFruits.Delegate, StorableType, int>.Event += HarvestFruit;
            StaticEvent<CompleteJuiceQuest.Delegate>.Event += CompleteJuiceQuest;
            StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event += TrainSportsman;
        }

        protected override void CleanUp()
        {
            StaticEvent<EquipDecorPurchase.Delegate, EstateType>.Event -= PurchaseEquipDecor;
            StaticEvent<EarnCoins.Delegate, int>.Event -= EarnCoins;
            StaticEvent<CompleteDailyActivity.Delegate>.Event -= CompleteDailyActivity;
            StaticEvent<TrainVisitor.Delegate>.Event -= TrainVisitor;
            StaticEvent<WatchAd.Delegate>.Event -= WatchAd;
            StaticEvent<CompleteLaneQuest.Delegate>.Event -= CompleteLaneQuest;
            StaticEvent<BuySportsman.Delegate>.Event -= BuySportsman;
            StaticEvent<SellSportsman.Delegate>.Event -= SellSportsman;
            StaticEvent<BuySportResource.Delegate,SportResourceShopItem>.Event -= BuySportResource;
            StaticEvent<MakeJuice.Delegate,StorableType>.Event -= MakeJuice;
            StaticEvent<HarvestFruits.Delegate, StorableType, int>.Event -= HarvestFruit;
            StaticEvent<CompleteJuiceQuest.Delegate>.Event -= CompleteJuiceQuest;
            StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event -= TrainSportsman;
        }
                
        protected override void Start()
        {
            var ranks = DataTables.instance.rankAchievements;
            // Takes the highest rank value over all rows, whatever their order in the table.
            maxRank = ranks.Max(item => item.rank);
        }
        
        private void SetBannerOn(bool value)
        {
        }

        private string GetRankName()
        {
            // A rank with no reward row has no display name, so an empty string is returned.
            if (DataTables.instance.rankReward.ContainsKey(data.currentRank))
            {
                return Loc.Get("AchievementsTrainerRankName") + " " + Loc.Get(DataTables.instance.rankReward[data.currentRank].name);
            }

            return string.Empty;
        }
        
        private string GetCompletedRatio()
        {
            return $"{claimedCount}/{tasks.Count}";
        }

        private void UpdateTasks()
        {
            // Adds tasks only when none exist, so tasks restored by Deserialize are kept and not
            // duplicated on load.
            if (tasks.Count == 0)
            {
                AddTaskForCurrentRank();
            }
        }

        private void AddTaskForCurrentRank()
        {
            // Outside main mode no tasks are built, and the task list stays empty.
            if (!Game.IsInMainMode)
                return;

            var table = DataTables.instance.rankAchievements;

            foreach (var rankAchievement in table)
            {
                // Each table row at the current rank becomes one task; a rank with three rows
                // yields three tasks.
                if (rankAchievement.rank == data.currentRank)
                {
                    var model = new RankAchievementsTaskData
                    {
                        task = rankAchievement
                    };
                    var task = new LogicRankAchievementsTask(model, OnComplete)
                    {
                        parameter = model.task.parameter
                    };
                    // Injection runs before the task joins the list, so its injected members are
                    // set before any event can reach it.
                    Binder.injector.Inject(task, false);
                    tasks.Add(task);
                }
            }
        }

        /// <summary>
        /// Builds the table positions of every achievement earned so far: all rows of lower ranks
        /// plus the rows matching completed tasks of the current rank. Tasks whose row cannot be
        /// found (-1) are left out.
        /// </summary>
        private List<int> GetAllIndicesOfCompletedTasks()
        {
            var answer = new List<int>();

            var table = DataTables.instance.rankAchievements;
            for (var i = 0; i < table.Length; i++)
            {
                var item = table[i];
                if (item.rank < currentRank)
                    answer.Add(i);
            }

            foreach (var task in tasks)
            {
                if (task.completed)
                {
                    var idx = GetIdxOfTask(task);
                    if (idx >= 0)
                        answer.Add(idx);
                }
            }

            return answer;
        }

        /// <summary>
        /// Maps a live task back to its position in the achievements table. Rows are first narrowed
        /// to the current rank and the task's type; a single match is used directly. With several
        /// matches, id and goal must also agree: if rank 2 has HarvestFruits rows with id 3, goal
        /// 10 and id 4, goal 20, a task with id 4 and goal 20 resolves to the second row. When
        /// nothing matches, the method returns -1.
        /// </summary>
        private int GetIdxOfTask(LogicRankAchievementsTask task)
        {
            var table = DataTables.instance.rankAchievements;

            var rankTasks = table
                .Where(item => item.rank == currentRank)
                .ToArray();

            if (rankTasks == null || rankTasks.Length == 0)
            {
                Debug.LogError("GetIdxOfTask : no tasks for current rank – " + currentRank);
                return -1;    
            }

            var sameTypes = rankTasks
                .Where(item => item.type == task.type)
                .ToArray();

            if (sameTypes.Length == 0)
            {
                Debug.LogErrorFormat("GetIdxOfTask : IMPOSIBRU task not found in table rank - {0}, type - {1}", currentRank, task.type);
                return -1;
            }

            if (sameTypes.Length == 1)
                return GetIdxOfTaskData(sameTypes[0]);
                
            // ambiguos situation - several types of the same rank
            // calculate more closely

            for (var i = 0; i < sameTypes.Length; i++)
            {
                var tableData = sameTypes[i];
                var taskData = task.data.task;
                if (tableData.type == taskData.type && tableData.id == taskData.id && tableData.goal == taskData.goal)
                    return GetIdxOfTaskData(tableData);
            }

            return -1;
        }

        /// <summary>
        /// Returns the first table position whose row compares equal to the given row under ==, or
        /// -1 when there is none.
        /// </summary>
        private int GetIdxOfTaskData(RankAchievementTableData taskData)
        {
            var table = DataTables.instance.rankAchievements;

            for (int i = 0; i < table.Length; i++)
            {
                if (table[i] == taskData)
                    return i;
            }
            
            return -1;
        }

        /// <summary>
        /// Each task is given this method as its callback at construction. The analytics id joins
        /// rank and task id, for example "3.7" for task 7 at rank 3.
        /// </summary>
        private void OnComplete(LogicRankAchievementsTask task)
        {
            Analytics.GameEvent("Achievement Completed", new GameEventParam("Level", PlayerProfile.level),
                new GameEventParam("Achievement id", $"{data.currentRank}.{task.id}"));
            
            // The table index is reused as the index into the social achievements table, so both
            // tables are read by the same position.
            var idx = GetIdxOfTask(task);
            bannerOn = true;
            SocialNetworkAchievement(idx);
            AchievementComplete.Dispatch();
        }
        
        /// <summary>
        /// Clears the old tasks before the rank increments, so AddTaskForCurrentRank builds only
        /// the new rank's rows. The new rank's reward is read with the indexer, which throws if
        /// that rank has no reward row. At the top rank the view is only refreshed.
        /// </summary>
        private void GoNextRank()
        {
            if (data.currentRank < maxRank)
            {
                tasks.Clear();
                data.currentRank++;
                AddTaskForCurrentRank();

                var rewards = DataTables.instance.rankReward;
                var reward = rewards[data.currentRank].reward;
                presenter.RankLevelUp(reward, data.currentRank);
                RankUpdated.Dispatch(data.currentRank);
            }
            else
                presenter.UpdateIfVisible();
        }
        
        /// <summary>
        /// Copying the matches to an array first means the loop does not enumerate tasks itself, so
        /// the list may change inside CompleteSteps without breaking the loop. The same holds for
        /// the two helpers below.
        /// </summary>
        private void IncrementTaskWithId(RankAchievementType type, int id, int value)
        {
            var varray = tasks
                .Where(task => task.type == type && task.id ==id)
                .ToArray();
            
            foreach (var task in varray)
                task.CompleteSteps(value);
        }
        
        private void IncrementTaskWithParameter(RankAchievementType type, string parameter, int value)
        {
            var varray = tasks
                .Where(task => task.type == type && task.parameter == parameter)
                .ToArray();
            
            foreach (var task in varray)
                task.CompleteSteps(value);
        }

        private void IncrementTask(RankAchievementType type, int value)
        {
            var varray = tasks
                .Where(task => task.type == type)
                .ToArray();
            
            foreach (var task in varray)
                task.CompleteSteps(value);
        }

        /// <summary>
        /// Reports every earned achievement again, at the default 100 percent, to all networks that
        /// support achievements.
        /// </summary>
        public void SyncAllAchievements()
        {
            var indices = GetAllIndicesOfCompletedTasks();

            bannerOn = false;
            
            foreach (var idx in indices)
                SocialNetworkAchievement(idx);
        }

        /// <summary>
        /// idx is a position shared by the achievements table and the social achievements table.
        /// Negative and out-of-range values only log an error and report nothing.
        /// </summary>
        private void SocialNetworkAchievement(int idx, float percent = 100f)
        {
            var socialManager = SocialManager;
            var achievements = DataTables.instance.rankAchievementsSocial;

            if (idx < 0)
            {
                Debug.LogError("AchievementProgress : idx < 0");
                return;
            }
            
            if (idx < achievements.Length)
            {
                var id = achievements[idx].googlePlayID;
                var taskData = DataTables.instance.rankAchievements[idx];
                
                Debug.LogFormat("Going to report achievement id {0}, type {1}, id {2}, goal {3}", id, taskData.type, taskData.id, taskData.goal);

                // Every network that supports achievements gets the same report, so one completion
                // can reach several services.
                var networks = socialManager.GetAll(network => network.SupportsAchievements);
                foreach (var network in networks)
                {
                    network.ReportAchievement(id, percent);
                }
            }
            else
            {
                Debug.LogError("AchievementProgress : idx out of bounds");
            }
        }

        /// <summary>
        /// Advances only when every live task is claimed. An empty list also counts, since 0 equals
        /// 0. Any exception from the rank-up, such as a missing reward row, is logged and swallowed
        /// here.
        /// </summary>
        public void GoNextRunkIfNecessary()
        {
            try
            {
                if (tasks.Count == claimedCount)
                {
                    GoNextRank();
                }
            }
            catch (Exception exception)
            {
                Debug.LogError("GoNextRunkIfNecessary exception : " + exception.Message);
            }
        }

        /// <summary>
        /// idx is a position in the live task list. The FitBucks amount comes from the task, and
        /// the source tag is built from the index, for example "task_2". The view refresh and the
        /// claimed event run even when the index is rejected.
        /// </summary>
        public void OnClaim(int idx)
        {
            if (idx < tasks.Count)
            {
                var task = tasks[idx];
                task.claimed = true;
                Rewarder.GiveReward(new CurrencyReward(CurrencyExt.Of<FitBucks>(task.reward), new MoneyInfo("Achievement Complete", "task_" + idx), false));
                // Claiming the last unclaimed task triggers the rank-up at once.
                if (tasks.Count == claimedCount)
                    GoNextRank();
            }
            else
            {
                Debug.LogError("LogicRankAchievement::OnCliam wrong idx");
            }

            presenter.UpdateIfVisible();            
            AchievementClaimed.Dispatch();
        }

        /// <summary>
        /// Grants the reward of the rank already reached, so it is meant to run after GoNextRank
        /// has raised currentRank. Nothing is granted when the rank has no reward row.
        /// </summary>
        public void OnClaimLevelUp() 
        {
            var rewards = DataTables.instance.rankReward;
            if (rewards.ContainsKey(data.currentRank))
            {
                var reward = rewards[data.currentRank].reward;
                Rewarder.GiveReward(new CurrencyReward(CurrencyExt.Of<FitBucks>(reward), new MoneyInfo("Achievement Rank Reached", "rank_" + data.currentRank), false));
            }
        }

        private void PurchaseEquipDecor(EstateType estateType)
        {
            // Buying equipment counts twice: once for tasks of that specific item id, and once for
            // the total-equipment tasks. Decor counts only toward its total.
            if (estateType.itemType == EstateType.Subtype.Equip)
            {
                IncrementTaskWithId(RankAchievementType.BuyEquip, estateType.id, 1);
                IncrementTask(RankAchievementType.BuyEquipTotal, 1);
            }
            else if (estateType.itemType == EstateType.Subtype.Decor)
            {
                IncrementTask(RankAchievementType.BuyDecorTotal, 1);
            }
        }

        private void EarnCoins(int coins)
        {
            // Progress grows by the amount earned, not by 1 per event.
            IncrementTask(RankAchievementType.EarnCoins, coins);
        }
        
        private void CompleteDailyActivity()
        {
            IncrementTask(RankAchievementType.CompleteDailyActivitiesTotal, 1);
        }

        private void TrainVisitor()
        {
            IncrementTask(RankAchievementType.TrainVisitors, 1);
        }

        private void WatchAd()
        {
            IncrementTask(RankAchievementType.WatchAd, 1);
        }

        private void CompleteLaneQuest()
        {
            IncrementTask(RankAchievementType.CompleteLaneQuest, 1);
        }

        private void TrainSportsman(PersonSportsman person, SportsmanType type)
        {
            IncrementTask(RankAchievementType.TrainSportsmen, 1);
        }

        private void BuySportsman()
        {
            IncrementTask(RankAchievementType.BuySportsmen, 1);
        }
        
        private void SellSportsman()
        {
            IncrementTask(RankAchievementType.SellSportsmen, 1);
        }

        private void BuySportResource(SportResourceShopItem item)
        {
            IncrementTask(RankAchievementType.BuySportResource, 1);
        }
        
        private void MakeJuice(StorableType id)
        {
            // Only tasks whose table parameter equals the juice's storable id advance.
            IncrementTaskWithParameter(RankAchievementType.MakeJuice, id.Id, 1);
        }

        private void HarvestFruit(StorableType id, int count)
        {
            // Progress grows by the harvested count, and only for tasks whose parameter matches
            // the fruit's storable id.
            IncrementTaskWithParameter(RankAchievementType.HarvestFruits, id.Id, count);
        }

        private void CompleteJuiceQuest()
        {
            IncrementTask(RankAchievementType.CompleteJuiceQuest, 1);
        }

        #region IPersistent
        void IPersistent.InitDefaultData()
        {
            // Starts from a fresh save model and builds the task set for its rank.
            data = new RankAchievementsSaveModel();
            UpdateTasks();
        }

        /// <summary>
        /// Rebuilds live tasks from the saved data only in main mode, otherwise tasks stays empty.
        /// Parameter is not saved, so it is taken again from the table row of the same rank and
        /// type. If several rows share a type, the row with the same id is preferred.
        /// </summary>
        bool IPersistent<RankAchievementsSaveModel>.Deserialize(RankAchievementsSaveModel obj)
        {
            data = obj;

            if (Game.IsInMainMode)
            {
                foreach (var taskData in data.tasksData)
                {
                    LogicRankAchievementsTask task = new LogicRankAchievementsTask(taskData, OnComplete);
                    Binder.injector.Inject(task, false);
                    tasks.Add(task);
                    
                    // Rows are scanned in table order and matching rows overwrite the parameter.
                    // Once a row with the same id is found, later rows are skipped unless they
                    // also match the id. If no row matches the id, the last row of that type wins.
                    // Example: rows id 1 "x", id 2 "y", id 3 "z" with saved id 2 give "y".
                    var ranks = DataTables.instance.rankAchievements;
                    var matchedId = false;
                    foreach (var rank in ranks)
                    {
                        if (rank.rank == data.currentRank && rank.type == taskData.task.type && (!matchedId || rank.id == taskData.task.id))
                        {
                            task.parameter = rank.parameter;
                            matchedId = rank.id == taskData.task.id;
                        }
                    }
                }
            }
            
            return true;
        }

        RankAchievementsSaveModel IPersistent<RankAchievementsSaveModel>.Serialize()
        {
            // The saved list is rebuilt from the live tasks each time, so it holds only the
            // current rank's tasks. The same model instance is returned.
            data.tasksData.Clear();
            foreach (var task in tasks)
            {
                data.tasksData.Add(task.data);
            }

            return data;
        }

        void IPersistent.OnPreLoad()
        {

        }

        void IPersistent.OnLoaded(bool success)
        {
            // data is still null when no save was deserialized, so a default model is created
            // before tasks are built.
            if (data == null)
            {
                data = new RankAchievementsSaveModel();
            }
            UpdateTasks();
        }

        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            var tasksData = data.tasksData;

            // At rank 5, saved HarvestFruits task data with id 5 is changed to id 4. The change is
            // made in the save model's task data.
            if (currentRank == 5)
            {
                foreach (var taskData in tasksData)
                {
                    if (taskData.task.type == RankAchievementType.HarvestFruits && taskData.task.id == 5)
                        taskData.task.id = 4;
                }
            }
        }

        void IPersistent.OnLoadSkipped()
        {
        }
        #endregion

    }
}
