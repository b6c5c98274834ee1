using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;

namespace MyGym.Tests.Club
{
    // Trainers (job 22): hired in the trainers window.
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
    }
}
