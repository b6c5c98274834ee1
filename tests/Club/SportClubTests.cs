using System;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyGym.Tests.Club
{
    // The sport club: its sportsmen and their training on the sport equipment.
    [Collection(EngineCollection.Name)]
    public class SportClubTests
    {
        [Fact]
        public void A_regular_sportsman_trained_on_the_bike_trainer_across_a_restart_becomes_a_cyclist_and_a_bought_one_trains_next()
        {
            // The unlocked club comes with a regular sportsman; the save holds the bike trainer in
            // working order and a cycling helmet in the storage.
            using (var game = ClubGame.WithSportClub(level: 10, coins: 40000, fitBucks: 500))
            {
                game.Get<IEquipmentManager>().equipment.Values.First(e => e.estateType.id == 30).SetState(EquipmentState.Idle);
                game.Get<IStorage>().AddResource(Storable.OfType<CyclingHelmet>(), 1, false, new MoneyInfo("Shop", "CyclingHelmet"));
                game.ComeBack();
                var sportsmen = game.Get<LogicSportsmen>();
                Assert.True(game.RunUntil(() => sportsmen.GetSportsmanCount(SportsmanType.Regular, null, PersonState.Idle) == 1));
                var sportsman = sportsmen.members.Single();

                // The player picks him in the sportsmen list, taps the bike trainer and its exercise.
                ClubGame.Tap(game.Gui.hud.GetWindowOpener(new SportsmansList()));
                ClubGame.Tap(game.Gui.sportsmen.items.Single());
                var bike = game.Get<IEquipmentManager>().equipment.Values.First(e => e.estateType.id == 30);
                ((EquipmentActor) Object.FindObjectOfType<PresentationEquipmentManagerGame>().GetEquipmentActor(bike.id)).pointerClickEvent.Invoke(bike.id, null);
                ClubGame.Tap(game.Gui.sportsmanTrainingView.GetComponentInChildren<SportExercisesList>(true).items[0]);
                Assert.True(game.RunUntil(() => sportsman.state == PersonState.Workout));

                // The game is closed and started again: his training goes on.
                game.ComeBack();
                sportsmen = game.Get<LogicSportsmen>();
                sportsman = sportsmen.members.Single();
                Assert.Equal(PersonState.Workout, sportsman.state);
                Assert.Equal(EquipmentState.Working, game.Get<IEquipmentManager>().equipment[bike.id].state);
                game.Wait(sportsman.TrySkipAsync(null));
                Assert.True(game.RunUntil(() => sportsman.state == PersonState.ExerciseComplete));

                Assert.Equal(SportsmanType.Sportsman_0, sportsman.sportsmanType);
                // A start makes the storable types anew.
                Func<int> helmets = () => game.Get<IStorage>().GetResourcesCount(Storable.OfType<CyclingHelmet>());
                Assert.Equal(0, helmets());
                int fitBucks = game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks);

                // No regular is left: picking the cyclist and the bike trainer's exercise again
                // offers a regular for FitBucks; once he has come in, the missing helmet is
                // offered for FitBucks too, and he trains.
                ClubGame.Tap(game.Gui.hud.GetWindowOpener(new SportsmansList()));
                ClubGame.Tap(game.Gui.sportsmen.items.Single());
                Assert.True(game.RunUntil(() => game.Get<IRoomManager>().ActiveRoom?.Type == RoomType.SportClub));
                ((EquipmentActor) Object.FindObjectOfType<PresentationEquipmentManagerGame>().GetEquipmentActor(bike.id)).pointerClickEvent.Invoke(bike.id, null);
                ClubGame.Tap(game.Gui.sportsmanTrainingView.GetComponentInChildren<SportExercisesList>(true).items[0]);
                Func<int> offered = () => int.Parse(game.Gui.confirmWithBucks.transform.Find("bucksText").GetComponent<Text>().text);
                int regularPrice = offered();
                ClubGame.Tap(game.Gui.confirmWithBucks, "confirmButton");
                Assert.True(game.RunUntil(() => game.Gui.confirmWithBucks.isVisible));
                int helmetPrice = offered();
                ClubGame.Tap(game.Gui.confirmWithBucks, "confirmButton");
                Assert.True(game.RunUntil(() => sportsmen.members.Any(m => m.state == PersonState.Workout && m.currentOrNextSportsmanType == SportsmanType.Sportsman_0 && m != sportsman)));
                Assert.Equal(0, helmets());
                Assert.Equal(fitBucks - regularPrice - helmetPrice, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            }
        }

        // The sportsmen list's capacity button opens the expand window; short of its materials,
        // its buy button takes their price in FitBucks and the club holds more sportsmen.
        [Fact]
        public void The_sportsmen_capacity_is_expanded_for_fitbucks_when_its_materials_are_missing()
        {
            using (var game = ClubGame.WithSportClub(level: 10, coins: 40000, fitBucks: 500))
            {
                var sportsmen = game.Get<LogicSportsmen>();
                int capacity = sportsmen.nextCapacity;
                int fitBucks = game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks);

                ClubGame.Tap(game.Gui.hud.GetWindowOpener(new SportsmansList()));
                game.Gui.sportsmen.genericView.GetComponent<Button>("btnIncCapacity").onClick.Invoke();
                Assert.True(game.RunUntil(() => game.Gui.buyWithResources.isVisible));
                int price = int.Parse(game.Gui.buyWithResources.genericView.GetComponent<Text>("btnBuyPriceText").text);
                game.Gui.buyWithResources.btnBuyTransform.GetComponent<Button>().onClick.Invoke();

                Assert.Equal(capacity, sportsmen.GetSportsmenCapacity());
                Assert.Equal(fitBucks - price, game.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            }
        }
    }
}
