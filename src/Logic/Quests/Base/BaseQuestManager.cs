/*
 * Keeps an ordered list of quests of one kind and ties their subscriptions to membership. Quests
 * that are added or inserted are subscribed, removed ones are unsubscribed, and OnDestroy
 * unsubscribes all that remain. Start hooks the completed, claimed and time-run-out signals to
 * virtual handlers; the base handlers do nothing, so subclasses supply the reactions.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    public abstract class BaseQuestManager<TLogic,TData> : BaseLogicNested
        where TLogic : BaseQuestLogic<TLogic,TData>
        where TData : BaseQuestData
    {
        protected readonly List<TLogic> quests = new List<TLogic>();
        
        protected BaseQuestManager() { }
        
        [Inject] public IRewarder Rewarder { get; set; }
        [Inject] public IStorage Storage { get; set; }
        
        [Inject] public QuestCompleted<TLogic, TData> QuestCompleted { get; set; }
        [Inject] public QuestClaimed<TLogic, TData> QuestClaimed { get; set; }
        [Inject] public QuestTimeRunOut<TLogic, TData> QuestTimeRunOut { get; set; }
        
        /// <summary>
        /// Returns a fresh copy on each read, so callers cannot change the internal list, and
        /// OnDestroy can loop over it safely.
        /// </summary>
        public List<TLogic> Quests => quests.ToList();
        
        public virtual void Start()
        {
            QuestCompleted.AddListener(OnQuestCompleted);
            QuestClaimed.AddListener(OnQuestClaimed);
            QuestTimeRunOut.AddListener(OnQuestTimeRunOut);
        }

        public virtual void OnDestroy()
        {
            foreach (var quest in Quests)
                quest.Unsubscribe();
        }

        public int UnclaimedQuestsCount()
        {
            return quests.Count(x => !x.Claimed);
        }
        
        public int ActualQuestsCount()
        {
            // Quests without a timer are the ones counted here.
            return quests.Count(x => x.Timer == null);
        }
        
        protected virtual void InsertQuest(TLogic quest, int index = 0)
        {
            quests.Insert(index, quest);
            quest.Subscribe();
        }
        
        protected void AddQuest(TLogic quest)
        {
            quests.Add(quest);
            quest.Subscribe();
        }

        protected int RemoveQuest(TLogic quest)
        {
            // The index is taken before removal, so the caller can pass it to InsertQuest to put a
            // replacement in the same slot; it is -1 when the quest is not in the list, and
            // Unsubscribe is still called.
            var index = quests.IndexOf(quest);
            quests.Remove(quest);
            quest.Unsubscribe();

            return index;
        }

        protected virtual void OnQuestCompleted(BaseQuestLogic<TLogic,TData> quest) { }
        protected virtual void OnQuestClaimed(BaseQuestLogic<TLogic,TData> quest) { }
        protected virtual void OnQuestTimeRunOut(BaseQuestLogic<TLogic,TData> quest) { }
    }
}
