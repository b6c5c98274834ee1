using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Achievements.Facade;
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
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Facade;
using MyGym.Tests.Start;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.Quests
{
    // Quests, the daily bonus, the wheel of fortune, rank achievements and tutorials, run through
    // the game's own quest logic in the started game, on the shipped tables.
    [Collection(EngineCollection.Name)]
    public class QuestRulesTests
    {
        [Fact]
        public void A_visitor_quest_is_completed_by_its_exercises_and_only_then_claimed_counting_a_trained_visitor()
        {
            using (var game = new StartedGame(level: 5))
            {
                // A visitor comes in with a quest of two treadmill runs and two cardio points, as
                // the game brings in a visitor with a set quest.
                var exercises = DataTables.instance.exercises;
                var visitor = ((LogicPersonManagerBase) game.Get<IPersonManager>()).CreateVisitor(RoomType.Club, Person.EntranceMode.ImmediateEntrance, null, new List<VisitorQuestObjectiveData>
                {
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Exercise, exercise = exercises[101], iterationsGoal = 2 },
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Stats, exerciseType = ExerciseType.Cardio, iterationsGoal = 2 }
                });
                Assert.True(game.RunUntil(() => visitor.visitorQuest != null));
                var quest = visitor.visitorQuest;
                var trained = game.Get<LogicRankAchievements>().tasks.Single(task => task.type == RankAchievementType.TrainVisitors);
                var completed = 0;
                game.Get<QuestCompleted<VisitorQuestLogic, VisitorQuestData>>().AddListener(q => { if (q == quest) completed++; });

                Assert.False(quest.Claim());

                quest.CompleteStep(exercises[201], 0); // the bike: one cardio point, not the treadmill exercise
                quest.CompleteStep(exercises[101], 0); // the treadmill: the exercise and the second cardio point
                Assert.False(quest.Completed);
                quest.CompleteStep(exercises[101], 0);

                Assert.True(quest.Completed);
                Assert.Equal(1, completed);
                // Two treadmill runs of 10 coins, and two cardio points at 6 coins each.
                Assert.Equal(32, quest.Reward.coins.BaseReward.Amount);
                Assert.Equal(0, trained.data.stepsCompleted);
                Assert.True(quest.Claim());
                Assert.True(quest.Claimed);
                // The claim sends the static event TrainVisitor, which counts a trained visitor in the rank achievements.
                Assert.Equal(1, trained.data.stepsCompleted);
            }
        }

        [Fact]
        public void Daily_tasks_are_made_for_the_players_level_and_more_slots_open_with_levels()
        {
            using (var game = new StartedGame(level: 3))
            {
                var daily = game.Get<LogicQuests>().DailyQuests;

                var tasks = daily.Quests;
                Assert.Equal(4, tasks.Count);
                Assert.Single(tasks, task => task.DailyQuestType == DailyQuestType.DailyQuest);
                var regular = tasks.Where(task => task.DailyQuestType != DailyQuestType.DailyQuest).ToList();
                Assert.Equal(3, regular.Select(task => task.DailyQuestType).Distinct().Count());
                Assert.All(regular.Where(task => task.Equipment != null), task => Assert.True(task.Equipment.levelRequirement <= 3));

                // The player gains the experience of level 5.
                var profile = game.Get<IPlayerProfileManager>();
                profile.AddExperience(((GalraLio.MyGym.Logic.PlayerProfile.Facade.LogicPlayerProfileBase) profile).expLevels.GetPrevExpThreshold(5) - profile.experience);

                Assert.Equal(5, profile.level);
                Assert.Equal(5, daily.Quests.Count);
            }
        }

        [Fact]
        public void A_claimed_daily_task_whose_rest_ran_out_while_away_is_replaced_in_its_slot()
        {
            using (var game = new StartedGame(level: 6))
            {
                // The player does a regular daily task and claims it; at level 6 it rests 20
                // minutes before a new task takes its slot.
                var daily = game.Get<LogicQuests>().DailyQuests;
                int count = daily.Quests.Count;
                var task = daily.Quests.First(quest => quest.DailyQuestType != DailyQuestType.DailyQuest);
                int slot = daily.Quests.IndexOf(task);
                task.CompleteSteps(task.Serialize().iterationsGoal);
                var saved = File.GetLastWriteTimeUtc(game.Host.SavePath);
                Assert.True(task.Claim());
                Assert.Equal(20 * 60f, task.TotalTime);
                Assert.True(game.RunUntil(() => File.GetLastWriteTimeUtc(game.Host.SavePath) > saved));

                // The next start, an hour later.
                game.Restart(hoursLater: 1f);

                // The quests' clock (a check a second) finds the rest over.
                daily = game.Get<LogicQuests>().DailyQuests;
                Assert.True(game.RunUntil(() => !daily.Quests[slot].Claimed));
                Assert.Equal(count, daily.Quests.Count);
                Assert.False(daily.Quests[slot].Completed);
            }
        }

        [Fact]
        public void The_daily_bonus_pays_once_a_day()
        {
            using (var game = new StartedGame())
            {
                var bonus = game.Get<LogicQuests>().DailyBonus;
                var storage = game.Get<IStorage>();
                var wallet = game.Get<IWallet>();
                var day = bonus.currentDay;
                var reward = bonus.items[day].data.reward;
                Func<int> held = () => reward.type == Cost.CostType.CoinsOnly ? wallet.GetAmountOf(CurrencyType.Coins)
                    : reward.type == Cost.CostType.BucksOnly ? wallet.GetAmountOf(CurrencyType.FitBucks)
                    : storage.GetResourcesCount(reward.resourceType);
                var before = held();

                // The daily bonus window's day card, tapped twice, then closed.
                Assert.True(bonus.IsAvailable());
                bonus.Unlock(day);
                var afterClaim = held();
                bonus.Unlock(day);
                bonus.OnCloseByUserClick();

                Assert.Equal(before + reward.value, afterClaim);
                Assert.Equal(afterClaim, held());
                Assert.False(bonus.IsAvailable());
                Assert.Equal(day + 1, bonus.currentDay);
            }
        }

        [Fact]
        public void A_wheel_spin_gives_one_of_the_wheels_items()
        {
            using (var game = new StartedGame(level: 5))
            {
                var wheel = game.Get<LogicWheelOfFortune>();
                var storage = game.Get<IStorage>();
                var wallet = game.Get<IWallet>();

                wheel.RandomizeItems();
                var index = wheel.Spin();
                var item = wheel.Items[index];
                Func<int> held = () => item.Reward is CurrencyReward currency ? wallet.GetAmountOf(currency.CurrencyType)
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
            // The two tutorials' prefabs (their steps are PlayMaker graphs, which do not run here).
            Action tutorials = () =>
            {
                Engine.RegisterPrefab("Scenarios/Tutorials/LinaGym", Engine.CreatePrefab("LinaGym", go => go.AddComponent<LinaGymTutorialSequence>().priority = 1));
                Engine.RegisterPrefab("Scenarios/Tutorials/WheelOfFortune", Engine.CreatePrefab("WheelOfFortune", go => go.AddComponent<WheelOfFortuneTutorialSequence>().priority = 2));
            };
            using (var game = new StartedGame(level: 5, onStart: tutorials))
            {
                // The start (StartNeededTutorialsCommand) began the wheel's tutorial, which the
                // wheel's level opens; now the gym visit's one is wanted too.
                var scenarios = GameObject.Find("Active Scenarios");
                var tutorial = game.Get<LogicTutorial>();
                game.Get<TutorialSharedState>().LinaGymTutorialNeeded = true;
                Assert.True(tutorial.IsTutorialRunning<WheelOfFortuneTutorialSequence>());
                Assert.Single(scenarios.GetComponentsInChildren<TutorialSequence>());

                tutorial.CompleteCurrentTutorial();
                Assert.True(game.RunUntil(() => tutorial.IsTutorialRunning<LinaGymTutorialSequence>()));

                Assert.True(tutorial.IsTutorialFinished<WheelOfFortuneTutorialSequence>());
                Assert.IsType<LinaGymTutorialSequence>(scenarios.GetComponentsInChildren<TutorialSequence>().Single());
            }
        }
    }
}
