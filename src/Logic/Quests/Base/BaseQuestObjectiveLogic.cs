/*
 * Tracks one objective's progress inside its data object, keeping the done count no higher than
 * the goal. It reports completion to the owning quest through OnObjectiveCompletedCallback, which
 * the owner assigns when adding the objective. Coin and experience rewards default to zero for
 * subclasses to override.
 */
using System;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Quests;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    public abstract class BaseQuestObjectiveLogic<QuestObjectiveDataT>
        where QuestObjectiveDataT : BaseQuestObjectiveData
    {
        public OnObjectiveCompleted OnObjectiveCompletedCallback;
        protected QuestObjectiveDataT data;
        
        public BaseQuestObjectiveLogic(QuestObjectiveDataT data)
        {
            this.data = data;
        }
        
        public delegate void OnObjectiveCompleted(BaseQuestObjectiveLogic<QuestObjectiveDataT> quest);

        public virtual bool Completed => (data.iterationsDone >= data.iterationsGoal);
        
        public virtual int CoinsReward => 0;
        
        public virtual int ExperienceReward => 0;

        public virtual int IterationsGoal => data.iterationsGoal;
        
        public virtual int IterationsDone => data.iterationsDone;
        
        /// <summary>
        /// Reads the data fields directly, so overrides of IterationsGoal or IterationsDone do not
        /// affect it.
        /// </summary>
        public virtual int IterationsLeft => data.iterationsGoal - data.iterationsDone;

        public virtual void CompleteSteps(int steps)
        {
            // Goal 3, done 2, steps 5: the minimum of 3 and 7 is 3, so the objective completes.
            data.iterationsDone = Math.Min(IterationsGoal, data.iterationsDone + steps);
            
            // Every call that leaves the objective complete invokes the callback again, which in
            // turn runs the owning quest's CompleteStep again.
            if (Completed)
                Complete();
        }
        
        public QuestObjectiveDataT GetData()
        {
            return data;
        }
        
        private void Complete()
        {
            if (Completed)
            {
                if (OnObjectiveCompletedCallback != null)
                    OnObjectiveCompletedCallback(this);
                else
                    Debug.LogError("OnObjectiveCompletedCallback is NULL");
            }
            else
            {
                Debug.LogError("Trying to complete uncompleted objective");
            }
        }
    }
}
