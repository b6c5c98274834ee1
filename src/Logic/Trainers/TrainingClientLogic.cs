/*
 * Represents one client slot of a trainer: the slot's index into the trainer's saved data, the
 * client in it, and a callback that decides whether the slot is locked. Setting client writes the
 * client's id, or the invalid id when cleared, into personData.clientIds, so the saved data
 * follows the slot. The state combines the lock, occupancy and quest progress.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using GalraLio.MyGym.Data.Person;
using TrainerClientType = GalraLio.MyGym.Presentation.Trainer.StateChooseWindow.QuestState.TrainerClientType;

namespace GalraLio.MyGym.Logic.Trainers
{
    public class TrainingClientLogic
    {
        private PersonTrainerData personData;
        private GalraLio.MyGym.Logic.Persons.PersonTrainerClient client_;
        private int idx;
        /// <summary>
        /// Called with this slot's idx on each state read, so a lock change is seen without
        /// rebuilding this object.
        /// </summary>
        private Func<int, bool> isLocked;

        public TrainingClientLogic(PersonTrainerData personData, int idx, GalraLio.MyGym.Logic.Persons.PersonTrainerClient client, Func<int, bool> isLocked, int lvlUnlock)
        {
            this.personData = personData;
            this.client_ = client;
            this.idx = idx;
            this.isLocked = isLocked;
            this.lvlUnlock = lvlUnlock;
        }

        public int lvlUnlock { get; private set; }

        public GalraLio.MyGym.Logic.Persons.PersonTrainerClient client {
            get { return client_; }
            set {
                SetClient(value);
            }
        }

        public TrainerClientType state {
            get { return GetState(); }
        }

        public bool assigned {
            get { return client != null; }
        }

        /// <summary>
        /// A client with no quest counts as completed.
        /// </summary>
        public bool completed {
            get { return client != null && (client.visitorQuest == null || client.visitorQuest.Completed); }
        }

        public int iterationsGoal {
            get { return client == null || client.visitorQuest == null ? 0 : client.visitorQuest.IterationsGoal; }
        }

        public int iterationsDone {
            get { return client == null || client.visitorQuest == null ? 0 : client.visitorQuest.IterationsDone; }
        }

        /// <summary>
        /// Checks run in the order Locked, Empty, Done, InProgress, so a locked slot reports Locked
        /// even when it holds a client.
        /// </summary>
        private TrainerClientType GetState()
        {
            if (isLocked(idx))
            {
                return TrainerClientType.Locked;
            }
            if (client == null)
            {
                return TrainerClientType.Empty;
            }
            else
            {
                if (completed)
                    return TrainerClientType.Done;
            }
            return TrainerClientType.InProgress;
        }

        private void SetClient(GalraLio.MyGym.Logic.Persons.PersonTrainerClient client)
        {
            this.client_ = client;
            // Requires idx to be within personData.clientIds.
            personData.clientIds[idx] = client == null ? Data.Person.PersonData.InvalidId : client.id;
        }

        public override string ToString()
        {
            // An unassigned slot prints its state; an assigned one prints the client's id and
            // name.
            return !assigned ? state.ToString() : string.Format("{0} ({1})", client.id, client.name);
        }
    }
}
