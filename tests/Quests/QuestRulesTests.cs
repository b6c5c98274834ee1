using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.Quests
{
    // Quests, the daily bonus, the wheel of fortune, rank achievements and tutorials, run through
    // the game's own quest logic on the shipped tables.
    [Collection("Engine")]
    public class QuestRulesTests
    {
        [Fact]
        public void A_visitor_quest_is_completed_by_its_exercises_and_only_then_claimed()
        {
            using (var game = new QuestsGame(level: 5, prepareQuests: false))
            {
                var exercises = DataTables.instance.exercises;
                var quest = game.Quests.visitorQuests.GeneratePredefinedQuest(new VisitorQuestData(7), new List<VisitorQuestObjectiveData>
                {
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Exercise, exercise = exercises[101], iterationsGoal = 2 },
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Stats, exerciseType = ExerciseType.Cardio, iterationsGoal = 2 }
                });
                var completed = 0;
                game.Binder.GetInstance<QuestCompleted<VisitorQuestLogic, VisitorQuestData>>().AddListener(q => completed++);

                Assert.False(quest.Claim());

                quest.CompleteStep(exercises[201], 0); // the bike: one cardio point, not the treadmill exercise
                quest.CompleteStep(exercises[101], 0); // the treadmill: the exercise and the second cardio point
                Assert.False(quest.Completed);
                quest.CompleteStep(exercises[101], 0);

                Assert.True(quest.Completed);
                Assert.Equal(1, completed);
                // Two treadmill runs of 10 coins, and two cardio points at 6 coins each.
                Assert.Equal(32, quest.Reward.coins.BaseReward.Amount);
                Assert.True(quest.Claim());
                Assert.True(quest.Claimed);
            }
        }

        [Fact]
        public void Daily_tasks_are_made_for_the_players_level_and_more_slots_open_with_levels()
        {
            using (var game = new QuestsGame(level: 3))
            {
                var daily = game.Quests.DailyQuests;

                ((IPersistent) daily).OnLoadSkipped();

                var tasks = daily.Quests;
                Assert.Equal(4, tasks.Count);
                Assert.Single(tasks, task => task.DailyQuestType == DailyQuestType.DailyQuest);
                var regular = tasks.Where(task => task.DailyQuestType != DailyQuestType.DailyQuest).ToList();
                Assert.Equal(3, regular.Select(task => task.DailyQuestType).Distinct().Count());
                Assert.All(regular.Where(task => task.Equipment != null), task => Assert.True(task.Equipment.levelRequirement <= 3));

                game.SetLevel(5);
                daily.UpdateItemsCount();

                Assert.Equal(5, daily.Quests.Count);
            }
        }

        [Fact]
        public void A_claimed_daily_task_whose_rest_ran_out_while_away_is_replaced_in_its_slot()
        {
            using (var game = new QuestsGame(level: 6))
            {
                var daily = game.Quests.DailyQuests;
                var backpack = new DailyQuestData { dailyQuestType = DailyQuestType.DailyQuest, iterationsGoal = 3, rewardResource = Storable.OfType<Brick>() };
                var claimed = new DailyQuestData
                {
                    dailyQuestType = DailyQuestType.ExerciseTotal, iterationsGoal = 5, iterationsDone = 5, claimed = true,
                    timer = new TimerFloat(600), rewardCoins = 120, rewardExp = 12
                };
                DailyQuest oldTask = null, newTask = null;
                game.Binder.GetInstance<DailyQuestReplaced>().AddListener((was, now) => { oldTask = was; newTask = now; });

                ((IPersistent) daily).OnPreLoad();
                ((IPersistent<DailyQuestsSaveModel>) daily).Deserialize(new DailyQuestsSaveModel { questsData = new List<DailyQuestData> { backpack, claimed } });
                ((IPersistent) daily).OnLoaded(true);
                ((IPersistent) daily).OnPostLoad(TimeSpan.FromMinutes(15), DateTime.UtcNow);

                Assert.True(Engine.RunUntil(() => newTask != null, 200));
                Assert.Same(claimed, oldTask.Serialize());
                Assert.Same(newTask, daily.Quests[1]);
                Assert.False(newTask.Claimed);
                Assert.DoesNotContain(oldTask, daily.Quests);
            }
        }

        [Fact]
        public void The_daily_bonus_pays_once_a_day()
        {
            using (var game = new QuestsGame(level: 1))
            {
                var bonus = game.Quests.DailyBonus;
                ((IPersistent) bonus).InitDefaultData();
                ((IPersistent) bonus).OnLoadSkipped();
                var storage = game.Binder.GetInstance<IStorage>();
                var day = bonus.currentDay;
                var reward = bonus.items[day].data.reward;
                Func<int> held = () => reward.type == Cost.CostType.CoinsOnly ? game.Wallet.GetAmountOf(CurrencyType.Coins)
                    : reward.type == Cost.CostType.BucksOnly ? game.Wallet.GetAmountOf(CurrencyType.FitBucks)
                    : storage.GetResourcesCount(reward.resourceType);

                Assert.True(bonus.IsAvailable());
                bonus.Unlock(day);
                var afterClaim = held();
                bonus.Unlock(day);
                bonus.OnCloseByUserClick();

                Assert.Equal(reward.value, afterClaim);
                Assert.Equal(afterClaim, held());
                Assert.False(bonus.IsAvailable());
                Assert.Equal(day + 1, bonus.currentDay);
            }
        }

        [Fact]
        public void A_wheel_spin_gives_one_of_the_wheels_items()
        {
            using (var game = new QuestsGame(level: 5))
            {
                var wheel = game.Binder.GetInstance<LogicWheelOfFortune>();
                ((IPersistent) wheel).InitDefaultData();
                var storage = game.Binder.GetInstance<IStorage>();

                wheel.RandomizeItems();
                var index = wheel.Spin();
                var item = wheel.Items[index];
                Func<int> held = () => item.Reward is CurrencyReward currency ? game.Wallet.GetAmountOf(currency.CurrencyType)
                    : storage.GetResourcesCount(((ResourcesReward) item.Reward).Resource);
                var before = held();
                wheel.GiveRewardForSpin(index, true);

                Assert.Equal(12, wheel.Items.Count);
                Assert.Equal(before + item.Reward.Amount, held());
                Assert.Equal(1, wheel.SpinsMade);
            }
        }

        [Fact]
        public void A_rank_achievement_task_is_completed_by_its_steps_once()
        {
            var row = new RankAchievementTableData { rank = 1, type = RankAchievementType.TrainVisitors, goal = 10, id = 3, reward = 5 };
            var completions = 0;
            var task = new LogicRankAchievementsTask(new RankAchievementsTaskData { task = row }, t => completions++);

            task.CompleteSteps(4);
            Assert.False(task.completed);
            task.CompleteSteps(6);
            task.CompleteSteps(3);

            Assert.True(task.completed);
            Assert.Equal(1, completions);
            Assert.Equal(10, task.data.stepsCompleted);
        }

        [Fact]
        public void Tutorials_run_one_at_a_time_by_priority_and_a_completed_one_gives_way_to_the_next()
        {
            using (var game = new QuestsGame(level: 5))
            {
                Engine.RegisterPrefab("Scenarios/Tutorials/LinaGym", Engine.CreatePrefab("LinaGym", go => go.AddComponent<LinaGymTutorialSequence>().priority = 1));
                Engine.RegisterPrefab("Scenarios/Tutorials/WheelOfFortune", Engine.CreatePrefab("WheelOfFortune", go => go.AddComponent<WheelOfFortuneTutorialSequence>().priority = 2));
                var scenarios = game.Scenarios;
                game.Binder.GetInstance<TutorialSharedState>().LinaGymTutorialNeeded = true;
                var tutorial = game.Binder.GetInstance<LogicTutorial>();
                ((IPersistent) tutorial).OnLoadSkipped();
                tutorial.OnGameStarted(false);

                tutorial.StartNeededSequences();
                Assert.True(tutorial.IsTutorialRunning<WheelOfFortuneTutorialSequence>());
                Assert.Single(scenarios.GetComponentsInChildren<TutorialSequence>());

                tutorial.CompleteCurrentTutorial();
                Assert.True(Engine.RunUntil(() => tutorial.IsTutorialRunning<LinaGymTutorialSequence>(), 10));

                Assert.True(tutorial.IsTutorialFinished<WheelOfFortuneTutorialSequence>());
                Assert.IsType<LinaGymTutorialSequence>(scenarios.GetComponentsInChildren<TutorialSequence>().Single());
            }
        }
    }
}
