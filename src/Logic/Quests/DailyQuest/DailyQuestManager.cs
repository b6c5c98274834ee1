/*
 * Keeps the player's list of daily quests: it fills the list from saved data or from the quest
 * generator, tops it up to a level-based count, replaces quests whose time runs out, and pays out
 * rewards on claim. Each quest from the generator or from a save is injected before it joins the
 * list, since quest types read injected signals and window requests. Adding, completing, replacing
 * and claiming all end with CountUpdatedQuests, which dispatches how many quests need attention,
 * and with a save request for this frame. On load, Deserialize adds the saved quests, then
 * OnLoaded or OnLoadSkipped calls UpdateItemsCount so missing quests get generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.Facade;
using Newtonsoft.Json;
using UnityEngine.Assertions;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.View;

namespace GalraLio.MyGym.Logic.Quests.DailyQuest
{
    public class DailyQuestManager : BaseQuestManager<DailyQuest, DailyQuestData>, IPersistent<DailyQuestsSaveModel>, IPersistent
    {
        private static int QUEST_COUNT = 6;

        private ISkipSettings cachedQuestSkipSettingss;

        [Inject] public RewardModifiersFactory<DailyQuest> RewardModifierFactory { get; set; }

        [Inject] public QuestSeen<DailyQuest, DailyQuestData> QuestSeen { get; set; }

        [Inject] public DailyQuestReplaced DailyQuestReplaced { get; set; }
        [Inject] public DailyQuestsCountUpdated DailyQuestsCountUpdated { get; set; }
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public IDailyQuestGenerator DailyQuestGenerator { get; set; }
        [Inject] public LogicQuests LogicQuests { get; set; }
        [Inject] public SaveRequested SaveRequested { get; set; }
        [Inject] public IAnalytics Analytics { get; set; }
        [Inject] public global::strange.extensions.injector.api.IInjectionBinder Binder { get; set; }

        public Priority LoadPriority => Priority.High;
        /// <summary>
        /// Creates the skip settings from the balance data's daily quest entry on first access and
        /// returns the cached object on later reads.
        /// </summary>
        public ISkipSettings QuestSkipSettings => cachedQuestSkipSettingss ?? (cachedQuestSkipSettingss = new BalanceDataSkipSettings(DataTables.instance.balanceData.Quests.DailyQuests.questSkipSettings));

        /// <summary>
        /// Listens for quests being marked seen so the attention count, which depends on each
        /// quest's IsNew flag, is recomputed; then dispatches the initial count.
        /// </summary>
        public override void Start()
        {
            base.Start();
            QuestSeen.AddListener(OnQuestSeen);
            CountUpdatedQuests();
        }

        private void OnQuestSeen(DailyQuest dailyQuest)
        {
            CountUpdatedQuests();
        }

        /// <summary>
        /// Tops the list up to the count the generator gives for the player's level. A list that
        /// already holds that many or more is left as it is, and nothing is removed. Example: a
        /// target of 4 with 3 quests held creates 1 new quest.
        /// </summary>
        public void UpdateItemsCount()
        {
            int questCount = DailyQuestGenerator.GetQuestsCount(PlayerProfile.level);

            if (quests.Count == questCount)
            {
                return;
            }

            if (quests.Count < questCount)
            {
                int deltaCount = questCount - quests.Count;
                AddNewQuests(deltaCount);
            }
        }

        /// <summary>
        /// InsertQuest receives the value RemoveQuest returns for the old quest. Listeners then get
        /// both quests, and the attention count is recomputed.
        /// </summary>
        private void ReplaceQuest(DailyQuest old, DailyQuest newone)
        {
            InsertQuest(newone, RemoveQuest(old));
            DailyQuestReplaced.Dispatch(old, newone);
            CountUpdatedQuests();
        }

        /// <summary>
        /// Only the DailyQuest type is limited. It can be claimed when free storage capacity covers
        /// the summed baseReward of its resource reward items, which are the same amounts
        /// OnQuestClaimed grants. Example: items of 30 and 20 need at least 50 free. Every other
        /// type returns true.
        /// </summary>
        public bool CanClaimQuest(DailyQuest quest)
        {
            if (quest.DailyQuestType == DailyQuestType.DailyQuest)
            {
                int totalScoreReward = quest.Reward.RewardItems.OfType<ResourceQuestRewardItem>().Sum(item => item.baseReward);
                return Storage.CapacityAvailable >= totalScoreReward;
            }
            return true;
        }

        /// <summary>
        /// Injects each generated quest before adding it, then recomputes the count once and asks
        /// for a save this frame.
        /// </summary>
        public void AddNewQuests(int count)
        {
            IEnumerable<DailyQuest> quests = DailyQuestGenerator.Create(count);
            foreach (DailyQuest quest in quests)
            {
                Binder.injector.Inject(quest);
                AddQuest(quest);
            }
            CountUpdatedQuests();
            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }

        protected override void OnQuestCompleted(BaseQuestLogic<DailyQuest, DailyQuestData> quest)
        {
            base.OnQuestCompleted(quest);
            CountUpdatedQuests();
            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }

        /// <summary>
        /// Swaps the expired quest for one the generator recreates from it, injecting the new quest
        /// first. The base handler runs after the swap and still receives the old quest.
        /// </summary>
        protected override void OnQuestTimeRunOut(BaseQuestLogic<DailyQuest, DailyQuestData> quest)
        {
            DailyQuest oldQuest = (DailyQuest)quest;
            DailyQuest newQuest = DailyQuestGenerator.ReCreateQuest(oldQuest);
            Binder.injector.Inject(newQuest);
            ReplaceQuest(oldQuest, newQuest);
            base.OnQuestTimeRunOut(oldQuest);
            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }

        /// <summary>
        /// Builds the reward list from the quest's reward. It adds one currency reward per currency
        /// item using its computed total, and an experience reward only when experience is set and
        /// above zero. It adds one resource reward per resource item using its baseReward, tagged
        /// with the quest's reward resource. Rewarder is called only when at least one reward was
        /// built.
        /// </summary>
        protected override void OnQuestClaimed(BaseQuestLogic<DailyQuest, DailyQuestData> quest)
        {
            DailyQuest generalQuest = (DailyQuest)quest;
            var rewards = quest.Reward;

            List<MyGym.Logic.Rewards.Reward> questRewards = new List<MyGym.Logic.Rewards.Reward>();

            foreach (CurrencyQuestRewardItem item in rewards.RewardItems.OfType<CurrencyQuestRewardItem>())
            {
                questRewards.Add(new CurrencyReward(item.CalculateTotalReward(), new MoneyInfo("DailyQuest", "DailyQuest")));
            }

            if (rewards.experience != null && rewards.experience.baseReward > 0)
                questRewards.Add(new ExpReward(rewards.experience.baseReward));

            foreach (ResourceQuestRewardItem item in rewards.RewardItems.OfType<ResourceQuestRewardItem>())
            {
                questRewards.Add(new ResourcesReward(item.resource, item.baseReward, new MoneyInfo("DailyQuest", generalQuest.RewardResource.ToString())));
            }

            if (questRewards.Any())
            {
                Rewarder.GiveRewards(questRewards.Select(r => new RewardOptions() {Reward = r, Explosion = OptionalPosition.Empty}).ToList());
            }

            // Analytics is sent for every type except DailyQuest.
            if (generalQuest.DailyQuestType != DailyQuestType.DailyQuest)
            {
                Analytics.GameEvent("DailyQuestComplete"
                    , new GameEventParam("Level", PlayerProfile.level)
                    , new GameEventParam("Quest Type", generalQuest.DailyQuestType.ToString())
                    , new GameEventParam("Reward XP amount", quest.Reward.experience)
                    , new GameEventParam("Reward Coins amount", quest.Reward.coins));
            }

            Sound.instance.Claim();
            base.OnQuestClaimed(quest);
            SaveRequested.Dispatch(SaveType.OnThisFrame);
            CountUpdatedQuests();
        }

        public bool IsAvailableDailyBonus()
        {
            return LogicQuests.DailyBonus.IsAvailable();
        }

        void IPersistent.InitDefaultData()
        {
            // all quests are created during loading from save
        }

        /// <summary>
        /// Rebuilds each saved quest with reward modifiers made for its data, injects it and adds
        /// it. A null list is replaced with an empty list on the model and nothing is added. The
        /// method returns true either way.
        /// </summary>
        bool IPersistent<DailyQuestsSaveModel>.Deserialize(DailyQuestsSaveModel persistentData)
        {
            if (persistentData.questsData != null)
            {
                foreach (var questData in persistentData.questsData)
                {
                    IQuestRewardModifier<DailyQuest>[] QuestRewardModifiers = RewardModifierFactory.CreateListFor(questData);
                    DailyQuest quest = DailyQuest.Create(questData, QuestRewardModifiers);

                    Binder.injector.Inject(quest);
                    AddQuest(quest);
                }
            }
            else
            {
                persistentData.questsData = new List<DailyQuestData>();
            }
            return true;
        }

        /// <summary>
        /// Stores only each quest's own serialized data, in list order.
        /// </summary>
        DailyQuestsSaveModel IPersistent<DailyQuestsSaveModel>.Serialize()
        {
            DailyQuestsSaveModel saveModel = new DailyQuestsSaveModel();
            saveModel.questsData = Quests.Select(quest => quest.Serialize()).ToList();
            return saveModel;
        }

        void IPersistent.OnPreLoad()
        {
        }

        /// <summary>
        /// A failed load drops whatever quests were added. In both cases UpdateItemsCount then
        /// generates quests up to the level target.
        /// </summary>
        void IPersistent.OnLoaded(bool success)
        {
            if (success)
            {

            }
            else
            {
                quests.Clear();
            }

            UpdateItemsCount();
        }

        /// <summary>
        /// Passes the time elapsed since the save and the load time to each quest, so each one can
        /// catch up on the time that passed.
        /// </summary>
        void IPersistent.OnPostLoad(System.TimeSpan timePassedSinceSave, System.DateTime loadTimeUTC)
        {
            foreach (var quest in quests)
            {
                quest.OnPostLoad(timePassedSinceSave, loadTimeUTC);
            }
        }

        /// <summary>
        /// With no save to load, the list is filled from the generator alone.
        /// </summary>
        void IPersistent.OnLoadSkipped()
        {
            UpdateItemsCount();
        }

        /// <summary>
        /// True from the balance data's start level upward.
        /// </summary>
        public bool IsAvailableByLevel()
        {
            return PlayerProfile.level >= DataTables.instance.balanceData.Quests.DailyQuests.startLevel;
        }

        /// <summary>
        /// Counts quests needing attention and dispatches the total. The DailyQuest type counts
        /// once completed; other types count while new, or while completed but not yet claimed.
        /// Example: a completed DailyQuest, a new BuyEquip and a claimed BuyEquip give 2.
        /// </summary>
        public void CountUpdatedQuests()
        {
            int counter = 0;
            foreach (DailyQuest quest in Quests)
            {
                switch (quest.DailyQuestType)
                {
                    case DailyQuestType.DailyQuest:
                        if (quest.Completed)
                        {
                            counter++;
                        }
                        break;
                    default:
                        if (quest.IsNew || (quest.Completed && !quest.Claimed))
                        {
                            counter++;
                        }
                        break;
                }
            }
            
            DailyQuestsCountUpdated.Dispatch(counter);
        }
    }
}
