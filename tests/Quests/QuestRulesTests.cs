using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Achievements.Facade;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Scenarios.Tutorial;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.DailyQuest.Types;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Facade;
using GalraLio.MyGym.Logic.WheelOfFortune;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.Presentation.Openers;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows.Quests;
using MyGym.Tests.Club;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Quests
{
    // Quests, the daily bonus and the wheel of fortune from the player's taps in the started game,
    // and the rules of rank achievements and tutorials, on the shipped tables.
    [Collection(EngineCollection.Name)]
    public class QuestRulesTests
    {
        // The visitor quests window's row of a visitor selects him, and the claim button of
        // his card, shown once his quest is done, pays it and counts a trained visitor.
        [Fact]
        public void A_visitor_quest_done_by_its_exercises_is_claimed_from_the_visitor_quests_window()
        {
            using (var game = new StartedGame(level: 5))
            {
                // A visitor comes in with a quest of two treadmill runs and two cardio points, as
                // the game brings in a visitor with a set quest.
                var exercises = DataTables.instance.exercises;
                var persons = (LogicPersonManagerBase) game.Get<IPersonManager>();
                // The visitors numbered 3 to 10 get the first tasks of a new game instead; a
                // passer-by takes such a number when the game's own visitor came in first.
                while (persons.persons.ProposeKey() >= 3 && persons.persons.ProposeKey() <= 10)
                    persons.CreatePasserby(RoomType.Club, Person.EntranceMode.ImmediateEntrance, null);
                var visitor = persons.CreateVisitor(RoomType.Club, Person.EntranceMode.ImmediateEntrance, null, new List<VisitorQuestObjectiveData>
                {
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Exercise, exercise = exercises[101], iterationsGoal = 2 },
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Stats, exerciseType = ExerciseType.Cardio, iterationsGoal = 2 }
                });
                Assert.True(game.RunUntil(() => visitor.visitorQuest != null));
                var quest = visitor.visitorQuest;
                var trained = game.Get<LogicRankAchievements>().tasks.Single(task => task.type == RankAchievementType.TrainVisitors);
                var card = game.Gui.hud.personPanel.visitor;
                var wallet = game.Get<IWallet>();
                int coins = wallet.GetAmountOf(CurrencyType.Coins);

                quest.CompleteStep(exercises[201], 0); // the bike: one cardio point, not the treadmill exercise
                quest.CompleteStep(exercises[101], 0); // the treadmill: the exercise and the second cardio point
                Assert.False(quest.Completed);
                quest.CompleteStep(exercises[101], 0);

                ClubGame.Tap(game.Gui.hud.Get<VisitorQuestsHudButton>());
                Assert.True(game.RunUntil(() => game.Gui.visitorQuests.items.Any(row => row.idx == visitor.id)));
                ClubGame.Tap(game.Gui.visitorQuests.items.Single(row => row.idx == visitor.id));
                Assert.Equal(visitor.id, Object.FindObjectOfType<PresentationPersonManager>().selectedCharacterId);
                Assert.True(card.transform.Find("claimButton").gameObject.activeSelf);
                ClubGame.Tap(card, "claimButton");

                // Two treadmill runs of 10 coins, and two cardio points at 6 coins each.
                Assert.True(quest.Claimed);
                Assert.Equal(coins + 32, wallet.GetAmountOf(CurrencyType.Coins));
                // The claim sends the static event TrainVisitor, which counts a trained visitor in the rank achievements.
                Assert.Equal(1, trained.data.stepsCompleted);
            }
        }

        // The daily quests window shows the level's three tasks and the slots later levels
        // open; a done task's card claims it, its card then skips its rest for FitBucks and the
        // slot gets a new task, and the backpack counts the claim.
        [Fact]
        public void A_daily_task_is_claimed_in_its_window_and_its_rest_skipped_for_a_new_task()
        {
            using (var game = new StartedGame(level: 4, fitBucks: 10))
            {
                var daily = game.Get<LogicQuests>().DailyQuests;
                var task = daily.Quests.First(quest => quest.DailyQuestType != DailyQuestType.DailyQuest);
                int slot = daily.Quests.IndexOf(task);
                task.CompleteSteps(task.IterationsGoal);
                var wallet = game.Get<IWallet>();
                int coins = wallet.GetAmountOf(CurrencyType.Coins);

                ClubGame.Tap(game.Gui.hud.Get<DailyQuestsHudButton>());
                Assert.True(game.RunUntil(() => Object.FindObjectOfType<DailyQuestsWindowViewModel>()?.DailyQuests.Count > 0));
                var window = Object.FindObjectOfType<DailyQuestsWindowViewModel>();
                Assert.Equal(3, window.DailyQuests.OfType<DailyQuestViewModel>().Count());
                Assert.Equal(new[] { 5, 8 }, window.DailyQuests.OfType<LockedDailyQuestViewModel>().Select(locked => locked.LevelNeeded));
                var card = window.DailyQuests.OfType<DailyQuestViewModel>().First(); // the task's: the first but the backpack's
                card.Flip += turned => turned(); // the card's turn, which redraws it half way
                Assert.True(card.IsReadyToClaim);

                card.OnTap();
                // A second claim of the claimed task is refused and pays nothing more.
                var claimedAgain = task.Claim();
                Assert.True(task.Claimed);
                Assert.True(card.IsInCooldown);
                Assert.Equal(coins + task.Reward.coins.BaseReward.Amount, wallet.GetAmountOf(CurrencyType.Coins));
                Assert.False(claimedAgain);
                Assert.Equal("1/3", window.BackpackProgress);
                // At level 4 the task rests 5 minutes, a FitBuck a minute to skip.
                Assert.Equal(5, card.SkipCost);

                card.TrySkip();
                Assert.True(game.RunUntil(() => daily.Quests[slot] != task));
                Assert.Equal(5, wallet.GetAmountOf(CurrencyType.FitBucks));
                Assert.False(daily.Quests[slot].Completed);
                Assert.False(card.IsInCooldown);
            }
        }

        // The daily quests' backpack, full after three claimed tasks: with no room in the storage
        // for its resources it stays unclaimed and the player is told; with room it pays them.
        [Fact]
        public void The_full_backpack_waits_for_room_in_the_storage_then_pays_its_resources()
        {
            using (var game = new StartedGame(level: 4))
            {
                var daily = game.Get<LogicQuests>().DailyQuests;
                var backpack = daily.Quests.First(quest => quest.DailyQuestType == DailyQuestType.DailyQuest);
                for (int i = 0; i < 3; i++)
                {
                    var task = daily.Quests.First(quest => quest != backpack && !quest.Claimed);
                    task.CompleteSteps(task.IterationsGoal);
                    Assert.True(task.Claim());
                }
                var storage = game.Get<IStorage>();
                var saw = Storable.OfType<Saw>();
                storage.AddResource(saw, storage.CapacityAvailable, false, new MoneyInfo("Shop", "Saw"));
                ClubGame.Tap(game.Gui.hud.Get<DailyQuestsHudButton>());
                DailyQuestsWindowViewModel window = null;
                Assert.True(game.RunUntil(() => (window = Object.FindObjectOfType<DailyQuestsWindowViewModel>())?.DailyQuests.Count > 0));

                window.TryClaimBackpack();
                Assert.False(backpack.Claimed);
                Assert.True(game.Gui.confirmWnd.isVisible);

                game.Gui.confirmWnd.OnBackgroundClick();
                Assert.True(storage.SpendResource(saw, new MoneyInfo("Shop", "Saw"), storage.GetResourcesCount(saw)));
                int stored = storage.CountTotal;
                window.TryClaimBackpack();
                Assert.True(backpack.Claimed);
                Assert.Equal(stored + backpack.Reward.RewardItems.OfType<ResourceQuestRewardItem>().Sum(item => item.baseReward), storage.CountTotal);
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

        // The daily bonus button opens the days; today's card pays its reward once, and
        // closing the window moves to the next day and hides the button.
        [Fact]
        public void The_daily_bonus_window_pays_todays_reward_once()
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
                var button = game.Gui.hud.Get<DailyBonusHudButton>();
                var view = game.Gui.dailyBonus;

                ClubGame.Tap(button);
                Assert.True(game.RunUntil(() => view.isVisible && view.items.Count == bonus.items.Length));
                ClubGame.Tap(view.items[day + 1]);
                Assert.Equal(before, held());
                ClubGame.Tap(view.items[day]);
                ClubGame.Tap(view.items[day]);
                Assert.Equal(before + reward.value, held());
                ClubGame.Tap(view, "btnClose");

                Assert.False(view.isVisible);
                Assert.Equal(day + 1, bonus.currentDay);
                Assert.True(game.RunUntil(() => !button.gameObject.activeSelf));

                // The player levels up twice: today's bonus stays claimed and accepted.
                var profile = (LogicPlayerProfileBase) game.Get<IPlayerProfileManager>();
                for (int level = profile.level + 1, top = level + 1; level <= top; level++)
                    profile.AddExperience(profile.expLevels.GetPrevExpThreshold(level) - profile.experience);
                Assert.True(bonus.items[day].data.claimed);
                Assert.True(bonus.accepedByUser);
                Assert.Equal(day + 1, bonus.currentDay);
            }
        }

        // The wheel in the city opens the wheel's window; a video watched gives a spin, and
        // the spin pays the prize the wheel stops on.
        [Fact]
        public void A_wheel_spin_won_by_a_video_pays_the_prize_the_wheel_stops_on()
        {
            using (var game = new StartedGame(level: 5))
            {
                var wheel = game.Get<LogicWheelOfFortune>();
                var storage = game.Get<IStorage>();
                var wallet = game.Get<IWallet>();
                var view = game.Gui.wheelOfFortune;
                WheelItem prize = null;
                int before = 0, after = 0;
                Func<int> held = () => prize.Reward is CurrencyReward currency ? wallet.GetAmountOf(currency.CurrencyType)
                    : storage.GetResourcesCount(((ResourcesReward) prize.Reward).Resource);

                Object.FindObjectOfType<WheelOfFortuneOpener>().GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(null));
                Assert.True(game.RunUntil(() => view.isVisible));
                Assert.Equal(12, wheel.Items.Count);
                ClubGame.Tap(view, "watchAdButton");
                Assert.True(game.RunUntil(() => view.transform.Find("spinButton").gameObject.activeSelf));
                // What the prize the wheel stops on holds before and after the window pays it.
                var pay = view.actionItemSelected;
                view.actionItemSelected = index =>
                {
                    prize = wheel.Items[index];
                    before = held();
                    pay(index);
                    after = held();
                };
                ClubGame.Tap(view, "spinButton");

                Assert.True(game.RunUntil(() => prize != null));
                Assert.Equal(before + prize.Reward.Amount, after);
                Assert.Equal(1, wheel.SpinsMade);
                // The next spin wants another video.
                Assert.True(game.RunUntil(() => view.transform.Find("watchAdButton").gameObject.activeSelf));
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

        // A visitor's Stats objective skipped before his exercise ends with no exercise; a Stats
        // daily task counts nothing for it and the skip goes on.
        [Fact]
        public void A_stats_daily_task_counts_its_stat_of_an_ended_exercise_and_nothing_of_a_skipped_objective()
        {
            using (var game = new StartedGame(level: 5))
            {
                var exercise = DataTables.instance.exercises.Values.First(e => e.stats.Get(ExerciseType.Cardio) > 0);
                var task = new StatsDailyQuest(new DailyQuestData { dailyQuestType = DailyQuestType.Stats, relatedId = (int) ExerciseType.Cardio, iterationsGoal = 1000 });
                task.Subscribe();
                try
                {
                    CharacterEndedExerciseEvent.Send(null, null, null, ExerciseInitiator.Player, ExerciseFlags.Skipped);
                    Assert.Equal(0, task.IterationsDone);
                    CharacterEndedExerciseEvent.Send(null, null, exercise, ExerciseInitiator.Player, ExerciseFlags.None);
                    Assert.Equal(exercise.stats.Get(ExerciseType.Cardio), task.IterationsDone);
                }
                finally
                {
                    task.Unsubscribe();
                }
            }
        }

        [Fact]
        public void Tutorials_run_one_at_a_time_by_priority_and_a_completed_one_gives_way_to_the_next()
        {
            // The two tutorials' prefabs (their steps are PlayMaker graphs that are not in the source,
            // so the prefabs hold none).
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
