using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Quests
{
    /// <summary>
    /// Picks the equipment, exercises and stats that visitor quests ask for, among those the
    /// player's level gives access to. Simple exercises are the first tier; simple equipment is
    /// the equipment open from the first level.
    /// </summary>
    public class ExerciseEquipSelector
    {
        private readonly List<EstateType> availableEquipment = new List<EstateType>();
        private int availabilityLevel = -1;

        public static bool IsSimpleExercise(Exercise exercise)
        {
            return exercise.tier <= 1;
        }

        public static bool IsSimpleEquipment(EstateType estateType)
        {
            return estateType.levelRequirement <= 1;
        }

        /// <summary>
        /// Exercise tiers open with the player level: the second tier at level 3, the third at
        /// level 4 (the levels of the exercise tutorials).
        /// </summary>
        public static int MaxExerciseTier(int level)
        {
            if (level < 3)
                return 1;

            return level < 4 ? 2 : 3;
        }

        /// <summary>
        /// Rebuilds the equipment quests may ask for: usable training equipment of the level that
        /// has at least one exercise of an open tier.
        /// </summary>
        public void UpdateAvailability(int level)
        {
            availabilityLevel = level;
            availableEquipment.Clear();
            availableEquipment.AddRange(DataTables.instance.estateTypes.Values
                .Where(estateType => estateType.itemType == EstateType.Subtype.Equipment
                                     && estateType.isUsable
                                     && estateType.levelRequirement <= level
                                     && OpenExercises(estateType, level).Any()));
        }

        /// <summary>
        /// One piece of equipment per objective, all different while there are enough. Relevant
        /// equipment (not wanted by too many visitors) and, unless allowed, equipment that is not
        /// simple are preferred; the filters are dropped when nothing passes them.
        /// </summary>
        public List<EstateType> GetRandomEquipment(int level, bool allowSimpleEquipment, Func<EstateType, bool> isRelevant, int count)
        {
            EnsureAvailability(level);

            var candidates = availableEquipment
                .Where(estateType => (allowSimpleEquipment || !IsSimpleEquipment(estateType)) && isRelevant(estateType))
                .ToList();
            if (candidates.Count == 0)
                candidates = availableEquipment.Where(isRelevant).ToList();
            if (candidates.Count == 0)
                candidates = availableEquipment.ToList();

            var result = new List<EstateType>();
            var pool = new List<EstateType>();
            for (int i = 0; i < count && candidates.Count > 0; i++)
            {
                if (pool.Count == 0)
                    pool.AddRange(candidates);

                var pick = pool[Random.Range(0, pool.Count)];
                pool.Remove(pick);
                result.Add(pick);
            }

            return result;
        }

        /// <summary>
        /// An exercise of the equipment of an open tier; simple ones only when allowed, unless the
        /// equipment has no other.
        /// </summary>
        public Exercise GetRandomExercise(int level, EstateType estateType, bool allowSimpleExercises)
        {
            var exercises = OpenExercises(estateType, level).ToList();
            var candidates = exercises.Where(exercise => allowSimpleExercises || !IsSimpleExercise(exercise)).ToList();
            if (candidates.Count == 0)
                candidates = exercises;

            return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
        }

        /// <summary>
        /// A stat that some of the available equipment trains.
        /// </summary>
        public ExerciseType GetRandomExerciseType(int level)
        {
            EnsureAvailability(level);

            var types = ((ExerciseType[]) Enum.GetValues(typeof(ExerciseType)))
                .Where(type => availableEquipment.Any(estateType => estateType.stats != null && estateType.stats.Get(type) > 0))
                .ToList();
            if (types.Count == 0)
                types = ((ExerciseType[]) Enum.GetValues(typeof(ExerciseType))).ToList();

            return types[Random.Range(0, types.Count)];
        }

        private void EnsureAvailability(int level)
        {
            if (level != availabilityLevel)
                UpdateAvailability(level);
        }

        private static IEnumerable<Exercise> OpenExercises(EstateType estateType, int level)
        {
            var maxTier = MaxExerciseTier(level);
            return (estateType.exercises ?? new Exercise[0]).Where(exercise => exercise != null && exercise.tier <= maxTier);
        }
    }
}
