using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using MyGym.Tests.Economy;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Club
{
    // Trainers: hired in the trainers window, visitors assigned to them.
    [Collection(EngineCollection.Name)]
    public class TrainersTests
    {
        [Fact]
        public void A_trainer_hired_at_his_price()
        {
            using (var game = new StartedGame(level: 5, coins: 5000))
            {
                var trainers = game.Get<LogicTrainers>();
                var price = trainers.HireCost;

                // The player opens the trainers window and taps the hire button of the first row;
                // the trainer comes into the club once the new trainer's cut scene has played.
                ClubGame.Tap(game.Gui.hud.Get<TrainersHudButton>());
                game.Gui.trainers.list.items[0].genericView.GetComponent<Button>("btnHire").onClick.Invoke();
                Assert.True(game.RunUntil(() => trainers.Trainers.Any()));

                Assert.Equal(Cost.CostType.CoinsOnly, price.type);
                Assert.Equal(5000 - price.value, game.Get<IWallet>().GetAmountOf(CurrencyType.Coins));
                // The save holds him: he is there when the game starts again.
                game.ComeBack();
                Assert.Single(game.Get<LogicTrainers>().Trainers);
            }
        }

        // A visitor is assigned to the trainer (levelled up to the quest's trainer level) from his
        // card and the trainers window; the trainer then sends his client to a machine for an
        // exercise of his quest.
        [Fact]
        public void A_visitor_assigned_to_a_trainer_is_sent_to_a_machine_for_his_quest()
        {
            using (var game = new StartedGame(level: 7, coins: 5000))
            {
                SavedGym.WithEquipment(game, new[] { 1, 2, 3, 4 }.Select((type, i) => new EquipmentData
                {
                    id = 10 + i, estateType = DataTables.instance.estateTypes[type], roomName = RoomType.Club,
                    state = EquipmentState.Idle, position = new RoomCoordinates(i % 2 * 3, i / 2 * 3)
                }).ToArray());
                var trainers = game.Get<LogicTrainers>();
                ClubGame.Tap(game.Gui.hud.Get<TrainersHudButton>());
                game.Gui.trainers.list.items[0].genericView.GetComponent<Button>("btnHire").onClick.Invoke();
                Assert.True(game.RunUntil(() => trainers.Trainers.Any() && !game.Gui.trainers.isVisible));
                // He has trained earlier clients (their experience), and the player levels him up.
                trainers.Trainers.First().AddExp(60);
                ClubGame.Tap(game.Gui.hud.Get<TrainersHudButton>());
                game.Gui.trainers.list.items[0].genericView.GetComponent<Button>("btnLvlUp").onClick.Invoke();
                Assert.Equal(2, trainers.Trainers.First().level);
                game.Gui.trainers.Hide();
                var persons = game.Get<IPersonManager>();
                PersonVisitor visitor = null;
                Assert.True(game.RunUntil(() => (visitor = persons.persons.Values.OfType<PersonVisitor>().FirstOrDefault(v => v.state == PersonState.Idle && v.visitorQuest != null && v.canAssignTrainer)) != null));

                Object.FindObjectOfType<PresentationPersonManager>().SelectCharacter(visitor.id);
                ClubGame.Tap(game.Gui.hud.personPanel.visitor, "assignTrainerButton");
                Assert.True(game.RunUntil(() => game.Gui.trainers.isVisible));
                game.Gui.trainers.list.items[0].genericView.GetComponent<Button>("btnAssign").onClick.Invoke();

                PersonTrainerClient client = null;
                Assert.True(game.RunUntil(() => (client = persons.GetPerson(visitor.id) as PersonTrainerClient) != null && client.state == PersonState.Workout));
            }
        }
    }
}
