using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Facade;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Quests;
using MyGym.Tests.Club;
using MyGym.Tests.Start;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Persons
{
    // Serving visitors: what a skip costs, kicking a visitor, skipping the place he leaves
    // waiting in the visitor quests window and skipping all. Their exercises and the claim
    // are in Club/VisitorsTests. Each game is started inside its test, so that what the taps leave
    // running belongs to the game's own main thread.
    [Collection(EngineCollection.Name)]
    public class VisitorTests
    {
        [Fact]
        public void Skipping_an_exercise_costs_what_the_exercise_skip_settings_say()
        {
            using (var world = new StartedGame(level: 5, fitBucks: 20))
            {
                // A visitor saved in the middle of an exercise that is skipped for FitBucks, ten
                // minutes before its end.
                Exercise exercise = DataTables.instance.exercises.Values.First(e => e.interruptType == Exercise.InterruptType.ForBucks);
                var visitorData = new PersonVisitorData(1, 100, RoomType.Club, null)
                {
                    state = PersonState.Workout,
                    workoutExercise = exercise,
                    exerciseTotalTime = 600f,
                    exerciseEndTime = world.Get<IDateTime>().UtcNow.AddMinutes(10)
                };
                var personManager = world.Get<IPersonManager>();
                // Loaded as the game loads its persons from a save.
                var persistent = (IPersistent<CharactersSaveModel>) personManager;
                persistent.OnPreLoad();
                persistent.Deserialize(new CharactersSaveModel { PersonsData = new List<PersonData> { visitorData } });
                persistent.OnLoaded(true);
                Person visitor = personManager.GetPerson(1);

                SkipSettingsBalance settings = DataTables.instance.balanceData.Characters.exerciseSkipSettings;
                int expected = (int) Math.Ceiling(visitor.TimeLeft / 60f * settings.skipCostPerMinute);
                Assert.Equal(expected, visitor.SkipCost.value);

                // The player selects the visitor (as the visitor quests list does): the skip panel
                // offers the rest of the exercise, and its button skips it.
                Object.FindObjectOfType<PresentationPersonManager>().SelectCharacter(1);
                var skipPanel = world.Gui.hud.skipPanel;
                Assert.True(skipPanel.IsShown);
                ClubGame.Tap(skipPanel, "skipButton");

                Assert.True(world.RunUntil(() => world.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks) == 20 - expected));
                // The skipped exercise is sped up to its last seconds.
                Assert.InRange(visitor.TimeLeft, 0f, 2f);
            }
        }

        [Fact]
        public void Visitors_kicked_from_their_cards_leave_places_each_skipped_for_its_price_and_skip_all_finishes_the_others_quests_for_their_cost()
        {
            using (var world = new StartedGame(level: 5, fitBucks: 20))
            {
                var persons = world.Get<IPersonManager>();
                Func<PersonVisitor[]> waiting = () => persons.persons.Values.OfType<PersonVisitor>().Where(v => v.state == PersonState.Idle && v.visitorQuest != null).ToArray();
                Assert.True(world.RunUntil(() => waiting().Length >= 4));
                // The HUD stayed open while they came in; the skip-all button showed itself.
                Assert.True(world.RunUntil(() => world.Gui.hud.Get<SkipAllHudButton>().gameObject.activeSelf));
                var quests = world.Get<LogicQuests>().visitorQuests;
                int places = quests.Quests.Count;

                // The player taps three of them, each time with the kick button of his card; each
                // leaves his place waiting in the visitor quests window.
                foreach (PersonVisitor kicked in waiting().Take(3))
                {
                    Object.FindObjectOfType<PresentationPersonManager>().SelectCharacter(kicked.id);
                    ClubGame.Tap(world.Gui.hud.personPanel.visitor, "kickButton");

                    Assert.Null(kicked.visitorQuest);
                    Assert.False(kicked.isNotLeavingOrDead);
                }

                // A waiting row's skip pays its place's skip price once and frees that place alone,
                // also when the row is redrawn for the place after it.
                ClubGame.Tap(world.Gui.hud.Get<VisitorQuestsHudButton>());
                int skipPrice = quests.Quests.First(q => q.Timer != null).SkipCost.value;
                for (int skipped = 1; skipped <= 2; skipped++)
                {
                    Assert.True(world.RunUntil(() => world.Gui.visitorQuests.items.Count(row => row.itemType == VisitorQuestsViewItem.Type.Timer) == 4 - skipped));
                    ClubGame.Tap(world.Gui.visitorQuests.items.Where(row => row.itemType == VisitorQuestsViewItem.Type.Timer).ElementAt(skipped - 1), "skipButton");
                    Assert.True(world.RunUntil(() => quests.Quests.Count <= places - skipped));
                    Assert.Equal(places - skipped, quests.Quests.Count);
                    Assert.Equal(20 - skipped * skipPrice, world.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
                }

                // The skip-all button asks to confirm its price; the confirm button pays it and
                // every other visitor's quest is done.
                var others = persons.persons.Values.OfType<PersonVisitor>().Where(v => v.CanSkipAll).ToList();
                Assert.NotEmpty(others);
                int cost = world.Get<ILogicPersonManager>().SkipCostForAllVisitors.value;
                ClubGame.Tap(world.Gui.hud.Get<SkipAllHudButton>());
                Assert.True(world.Gui.confirmWnd.isVisible);
                ClubGame.Tap(world.Gui.confirmWnd, "confirmButton");

                Assert.Equal(20 - 2 * skipPrice - cost, world.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
                Assert.All(others, v => Assert.True(v.visitorQuest.Completed));
            }
        }
    }
}
