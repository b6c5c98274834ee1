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
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Core;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Persons
{
    // Serving visitors (job 13).
    [Collection(EngineCollection.Name)]
    public class VisitorTests : IDisposable
    {
        private readonly StartedGame world = new StartedGame(level: 5, fitBucks: 20);

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void Skipping_an_exercise_costs_what_the_exercise_skip_settings_say()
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

            SkipResult result = world.Wait(visitor.TrySkipAsync(null));

            Assert.Equal(SkipResult.Skipped, result);
            Assert.Equal(20 - expected, world.Get<IWallet>().GetAmountOf(CurrencyType.FitBucks));
            // The skipped exercise is sped up to its last seconds.
            Assert.InRange(visitor.TimeLeft, 0f, 2f);
        }
    }
}
