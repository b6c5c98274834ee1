using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Facade;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using MyGym.Tests.Club;
using MyGym.Tests.Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Economy
{
    [Collection(EngineCollection.Name)]
    public class RepairTests
    {
        // A machine that breaks in use shows its broken icon, whose tap starts its repair.
        [Fact]
        public void A_treadmill_broken_in_use_tapped_starts_its_repair_and_the_skip_panel_finishes_it_for_bucks()
        {
            using (var game = new StartedGame(level: 3, fitBucks: 10))
            {
                // The save holds a treadmill one exercise short of breaking.
                SavedGym.WithEquipment(game, new EquipmentData
                {
                    id = 10, estateType = DataTables.instance.estateTypes[1], roomName = RoomType.Club, position = new RoomCoordinates(3, 3),
                    state = EquipmentState.Idle, exercisesSinceRepair = DataTables.instance.balanceData.Equipment.exercisesBeforeBreak - 1
                });
                var manager = game.Get<IEquipmentManager>();
                var treadmill = manager.FindEquipment(10);
                var actor = Object.FindObjectOfType<PresentationEquipmentManagerGame>().GetEquipmentActor(10);

                // A visitor comes in with a treadmill run to do, as the game brings in a visitor
                // with a set quest (the visitors numbered 3 to 10 get the first tasks of a new game
                // instead). The player sends him to the treadmill; his run, skipped, breaks it.
                var persons = (LogicPersonManagerBase) game.Get<IPersonManager>();
                while (persons.persons.ProposeKey() >= 3 && persons.persons.ProposeKey() <= 10)
                    persons.CreatePasserby(RoomType.Club, Person.EntranceMode.ImmediateEntrance, null);
                var visitor = persons.CreateVisitor(RoomType.Club, Person.EntranceMode.ImmediateEntrance, null, new List<VisitorQuestObjectiveData>
                {
                    new VisitorQuestObjectiveData { type = VisitorQuestType.Exercise, exercise = DataTables.instance.exercises[101], iterationsGoal = 1 }
                });
                Assert.True(game.RunUntil(() => visitor.state == PersonState.Idle && visitor.visitorQuest != null));
                Object.FindObjectOfType<PresentationPersonManager>().SelectCharacter(visitor.id);
                ((EquipmentActor) actor).pointerClickEvent.Invoke(10, null);
                ClubGame.Tap(game.Gui.hud.exerciseSelectorPanel.GetExerciseSelectorIcon(Array.IndexOf(treadmill.estateType.exercises, DataTables.instance.exercises[101])).itemButton);
                Assert.True(game.RunUntil(() => visitor.state == PersonState.Workout));
                ((EquipmentActor) actor).pointerClickEvent.Invoke(10, null); // tapped again, let go
                game.Wait(visitor.TrySkipAsync(null));
                Assert.True(game.RunUntil(() => treadmill.state == EquipmentState.Broken));
                int fitBucks = game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks);

                // The broken icon over the treadmill.
                actor.overheadUIIcon.GetComponent<SingleActionIcon>().onClick.Invoke();

                Assert.Equal(EquipmentState.Repairing, treadmill.state);
                int price = treadmill.SkipCost.value;
                var skipPanel = game.Gui.hud.skipPanel;
                Assert.True(skipPanel.IsShown);
                skipPanel.transform.Find("skipButton").GetComponent<Button>().onClick.Invoke();

                Assert.True(game.RunUntil(() => treadmill.state == EquipmentState.Idle));
                Assert.Equal(2, price);
                Assert.Equal(fitBucks - price, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
