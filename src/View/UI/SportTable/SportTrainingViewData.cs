using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.View.UI.SportTable
{
    /// <summary>
    /// What the training view shows for a sport machine: for each exercise, who trains into whom,
    /// how many of those sportsmen are free, the resource it needs and how many of it are stored.
    /// </summary>
    public class SportTrainingViewData
    {
        public class Exercise
        {
            public SportsmanType from;
            public SportsmanType to;
            public int freeSportsmen;
            public StorableType resource;
            public int resourceInStorage;
        }

        public string headerText;

        /// <summary>Whether missing sportsmen can be bought in the sport agency.</summary>
        public readonly bool agencyOpen;

        public readonly List<Exercise> exercises;

        public SportTrainingViewData(List<SportExercise> sportExercises, IStorage storage, LogicSportsmen sportsmen, LogicSportAgency agency)
        {
            agencyOpen = agency.CanUseMyFeature.CanUse;
            exercises = sportExercises.Select(exercise => new Exercise
            {
                from = exercise.trainFrom,
                to = exercise.trainTo,
                freeSportsmen = sportsmen.GetSportsmanCount(exercise.trainFrom, null,
                    PersonState.Entering, PersonState.Idle, PersonState.ExerciseComplete),
                resource = exercise.needResource,
                resourceInStorage = storage.GetResourcesCount(exercise.needResource)
            }).ToList();
        }
    }
}
