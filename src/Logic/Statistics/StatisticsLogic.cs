/*
 * Checks exercise completions by visitors and logs an error when the equipment or exercise passed
 * in is null; other person types are ignored. The constructor and Destroy have empty bodies.
 */
using UnityEngine;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using Exercise = GalraLio.MyGym.Data.Exercise;
using StorableType = GalraLio.MyGym.Logic.Storables.StorableType;
using ExerciseInitiator = GalraLio.MyGym.Data.Person.ExerciseInitiator;

namespace GalraLio.MyGym.Logic.Statistics
{
    public class StatisticsLogic
    {
        public StatisticsLogic()
        {
            
        }

        public void Destroy()
        {
        }

        private void OnCharacterFinishingExerciseEvent(
            Person person,
            Equipment equipment, 
            Exercise exercise, 
            ExerciseInitiator initiator, 
            ExerciseFlags flags)
        {

            if(person is PersonVisitor)
                switch (initiator)
                {
                    case ExerciseInitiator.Player:
                    case ExerciseInitiator.Auto:
                    // A Trainer start is only checked when the EndsInOffline bit is clear in
                    // flags; Trainer with that bit set, and any initiator not listed, skips the
                    // check.
                    case ExerciseInitiator.Trainer when (flags & ExerciseFlags.EndsInOffline) == 0:
                    case ExerciseInitiator.DebugAutoPlay:
                        if (equipment == null || exercise == null)
                            Debug.LogErrorFormat("Statistics:OnPersonEndExercise : {0} {1}",
                                equipment != null ? string.Empty : "equipment is NULL",
                                exercise != null ? string.Empty : "exercise is NULL");
                        break;
                }
        }
    }
}
