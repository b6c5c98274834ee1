/*
 * Holds shared quest behaviour over one data object that is both live state and saved form:
 * Serialize hands back the same instance, so changes to progress, claim and seen flags land
 * directly in it. Progress arrives through CompleteStep or CompleteSteps, which clamp done
 * iterations to the goal and dispatch QuestCompleted whenever the call leaves the quest complete.
 * Claim then marks the quest claimed and dispatches QuestClaimed. OnPostLoad and UpdateTime drive
 * the optional timer, dispatching QuestTimeRunOut once it reaches zero.
 */
using System;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    /// <summary>
    /// TLogic is the concrete subclass itself, so the `this as TLogic` casts give signal listeners
    /// the subclass typed for that signal.
    /// </summary>
    public abstract class BaseQuestLogic<TLogic, TData> : IBaseQuestLogicTime
        where TLogic : BaseQuestLogic<TLogic, TData>
        where TData : BaseQuestData
    {
        protected TData data;
        
        protected BaseQuestLogic(TData data)
        {
            this.data = data;
        }
        
        [Inject] public QuestCompleted<TLogic, TData> QuestCompleted { get; set; }
        [Inject] public QuestClaimed<TLogic, TData> QuestClaimed { get; set; }
        [Inject] public QuestSeen<TLogic, TData> QuestSeen { get; set; }
        [Inject] public QuestTimeRunOut<TLogic, TData> QuestTimeRunOut { get; set; }
        
        public QuestStage QuestStage => GetQuestStage();

        /// <summary>
        /// IterationsDone and IterationsGoal are both virtual, so a subclass overriding either one
        /// changes when the quest counts as complete, and therefore what GetQuestStage reports.
        /// </summary>
        public virtual bool Completed => (IterationsDone >= IterationsGoal);
        public virtual bool Claimed => data.claimed;

        public virtual QuestType Type => data.type;

        public virtual QuestRewards Reward => new QuestRewards();

        public virtual StorableType RewardResource => Storable.Unknown;

        public virtual int IterationsGoal => 1;
        public virtual int IterationsDone => data.iterationsDone;

        public virtual bool IsNew => data.isNew;

        public TimerFloat Timer
        {
            get { return data.timer; }
            protected set { data.timer = value; }
        }

        public TData Serialize()
        {
            return data;
        }

        public virtual void CompleteStep()
        {
            // With goal 1 and done 1, another call makes 2, is clamped back to 1, and because
            // Completed is still true QuestCompleted is dispatched again.
            data.iterationsDone++;

            if (data.iterationsDone > IterationsGoal)
                data.iterationsDone = IterationsGoal;

            if (Completed)
                Complete();
        }

        public virtual void CompleteSteps(int steps)
        {
            // Example: goal 5, done 3, steps 4 gives 7, which is clamped to 5, so the quest
            // completes.
            data.iterationsDone += steps;

            if (data.iterationsDone > IterationsGoal)
                data.iterationsDone = IterationsGoal;

            if (Completed)
                Complete();
        }

        /// <summary>
        /// Claimed is set before OnClaim and the signal, so listeners already see the quest as
        /// claimed. A completed quest can be claimed only once.
        /// </summary>
        public virtual bool Claim()
        {
            if (Completed && !Claimed)
            {
                data.claimed = true;
                OnClaim();

                QuestClaimed.Dispatch(this as TLogic);
                return true;
            }

            // Reached both for incomplete quests and for quests already claimed; either way
            // nothing changes and false is returned.
            Debug.LogError("Trying to Claim uncompleted quest");
            return false;
        }
        
        public virtual void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            // The timer is null for quests without a time limit; otherwise it is advanced by the
            // seconds elapsed since the save.
            var timer = data.timer;
            timer?.FastForward((float) timePassedSinceSave.TotalSeconds);
        }
        
        public virtual void Subscribe() {}
        
        public virtual void Unsubscribe() {}
        
        public void WasSeen()
        {
            data.isNew = false;
            QuestSeen?.Dispatch(this as TLogic);
        }

        public QuestStage GetQuestStage()
        {
            // Completion is checked first, so a completed quest reports Claim even after it has
            // been claimed.
            if(Completed)
                return QuestStage.Claim;
            
            return IsNew
                ? QuestStage.New
                : QuestStage.InProcess;
        }
        
        private void Complete()
        {
            if(Completed)
                QuestCompleted.Dispatch(this as TLogic);
            else
                Debug.LogError("Trying to complete uncompleted quest");
        }
        
        public void UpdateTime()
        {
            // A null timer makes the lifted comparison false, so untimed quests never run out; a
            // timer at or below zero fires on every UpdateTime call.
            if (Timer?.SecondsToFinish <= 0f)
                OnTimeRunOut();
        }

        /// <summary>
        /// Runs after the claimed flag is set and before QuestClaimed is dispatched.
        /// </summary>
        protected virtual void OnClaim() { }

        protected virtual void OnTimeRunOut()
        {
            QuestTimeRunOut.Dispatch(this as TLogic);
        }
    }
}
