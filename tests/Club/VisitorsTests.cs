/*
 * Drives a full visitor service through the UI in a level-3 game. A save places four pieces of
 * equipment in the club, and the test waits for an idle visitor whose every quest objective needs
 * one of those types. For each objective it selects him, clicks a free matching equipment's actor
 * and the exercise icon, skips the workout, and waits until the exercise is complete. Claiming on
 * his card must then add coins within the reward's bonus range, and exactly the base plus maximum
 * bonus experience.
 */
using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Actors;
using MyGym.Tests.Economy;
using MyGym.Tests.Start;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Club
{
    // Serving visitors.
    [Collection(EngineCollection.Name)]
    public class VisitorsTests
    {
        [Fact]
        public void A_visitor_taking_a_free_equipment_for_an_exercise_pays()
        {
            using (var game = new StartedGame(level: 3, fitBucks: 100))
            {
                // The club holds a treadmill, a bike, dumbbells and a bench, as the save keeps them.
                int[] placed = { 1, 2, 3, 4 };
                // Ids start at 10, and index i goes to column i % 2 * 3 and row i / 2 * 3. The
                // four pieces therefore take (0,0), (3,0), (0,3) and (3,3), three cells apart.
                SavedGym.WithEquipment(game, placed.Select((type, i) => new EquipmentData
                {
                    id = 10 + i, estateType = DataTables.instance.estateTypes[type], roomName = RoomType.Club,
                    state = EquipmentState.Idle, position = new RoomCoordinates(i % 2 * 3, i / 2 * 3)
                }).ToArray());
                var persons = game.Get<IPersonManager>();
                // A visitor counts only when he is idle, holds a quest, and every objective's
                // equipment id is among placed. Otherwise the loop below could find no equipment
                // for some objective.
                Func<PersonVisitor, bool> servable = v => v.state == PersonState.Idle && v.visitorQuest != null && v.visitorQuest.Objectives.All(o => placed.Contains(o.Exercise.equipment.id));
                // RunUntil advances the game until such a visitor arrives and returns false if
                // none comes, so the test fails here rather than on First below.
                Assert.True(game.RunUntil(() => persons.persons.Values.OfType<PersonVisitor>().Any(servable)));
                var visitor = persons.persons.Values.OfType<PersonVisitor>().First(servable);
                var personsPresenter = Object.FindObjectOfType<PresentationPersonManager>();
                var equipmentPresenter = Object.FindObjectOfType<PresentationEquipmentManagerGame>();

                // For each exercise of his quest the player taps him, a free equipment of the
                // exercise and the exercise, and skips its time.
                foreach (var objective in visitor.visitorQuest.Objectives.ToList())
                {
                    // Occupied equipment is skipped. One type may serve several objectives in
                    // turn, because each workout completes before the next lookup.
                    var equipment = game.Get<IEquipmentManager>().equipment.Values.First(e => e.estateType == objective.Exercise.equipment && !e.isOccupied);
                    personsPresenter.SelectCharacter(visitor.id);
                    ((EquipmentActor) equipmentPresenter.GetEquipmentActor(equipment.id)).pointerClickEvent.Invoke(equipment.id, null);
                    // The icon is fetched by the exercise's index in its equipment type's
                    // exercises array, so the panel's icons must follow that order.
                    ClubGame.Tap(game.Gui.hud.exerciseSelectorPanel.GetExerciseSelectorIcon(Array.IndexOf(equipment.estateType.exercises, objective.Exercise)).itemButton);
                    Assert.True(game.RunUntil(() => visitor.state == PersonState.Workout));
                    // Skipping ends the workout at once. Waiting on the task makes sure the skip
                    // has finished before the state is polled.
                    game.Wait(visitor.TrySkipAsync(null));
                    Assert.True(game.RunUntil(() => visitor.state == PersonState.ExerciseComplete));
                }

                // He pays what his quest gives when the player claims it on his card.
                var reward = visitor.visitorQuest.Reward;
                var wallet = game.Get<IWallet>();
                var profile = game.Get<IPlayerProfileManager>();
                // Both balances are read just before the claim, so only the claim's payment is
                // measured.
                int coins = wallet.GetAmountOf(CurrencyType.Coins), experience = profile.experience;
                personsPresenter.SelectCharacter(visitor.id);
                ClubGame.Tap(game.Gui.hud.personPanel.visitor, "claimButton");

                // Coins carry a random bonus, so only a range is checked. For example, a base of
                // 20 with bonuses 0 to 5 accepts any gain from 20 to 25.
                Assert.InRange(wallet.GetAmountOf(CurrencyType.Coins) - coins, reward.coins.BaseReward.Amount + reward.coins.BonusMinReward, reward.coins.BaseReward.Amount + reward.coins.BonusMaxReward);
                // Experience, unlike coins, is expected at exactly its base plus the maximum
                // bonus.
                Assert.Equal(experience + reward.experience.baseReward + reward.experience.bonusMaxReward, profile.experience);
            }
        }
    }
}
