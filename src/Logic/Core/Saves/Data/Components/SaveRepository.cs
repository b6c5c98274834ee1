/*
 * Defines the typed shapes of save components that Json.NET reads and writes. Each IComponentSave
 * class carries a SaveComponent name equal to a top-level key of the save, such as Rooms,
 * PlayerProfile, InAppPurchases or LaneQuestPersistentData. These are the same keys the converters
 * edit in raw JSON, so converter output has to match the member keys here. JsonProperty strings
 * set the JSON key where it differs from the member name, and unmarked public fields and
 * properties use their own names.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.DailyBonus;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests;
using GalraLio.MyGym.Data.Quests.DailyQuest;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.DailyBonus;
using GalraLio.MyGym.Network.Messages;
using GalraLio.MyGym.Logic.Quests.SportQuest;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
#region DataModels
#region Components

    /// <summary>
    /// PersonsData has no initializer, so a save without personsData leaves it null.
    /// </summary>
    [SaveComponent("Characters")]
    public class CharactersSaveModel : IComponentSave
    {
        [JsonProperty("personsData")] public List<PersonData> PersonsData { get; set; }
        [JsonProperty("sportsmenStorageLevel")] public int SportsmenStorageLevel { get; set; }
    }

    [SaveComponent("DailyBonus")]
    public class DailyBonusSaveModel : IComponentSave
    {
        /// <summary>
        /// Public fields without attributes are read and written under their own names, data and
        /// items.
        /// </summary>
        public DailyBonusDataNew data;
        public DailyBonusItemLogicNew[] items;
    }
    public class DailyBonusInfo
    {
        [JsonProperty("dayNumber")] public int DayNumber { get; set; }
        [JsonProperty("acceptedByUser")] public bool AcceptedByUser { get; set; }
    }
    public class DailyBonusItem
    {
        /// <summary>
        /// data holds the reward and whether it was claimed.
        /// </summary>
        [JsonProperty("data")] public DailyBonusItemData Data { get; set; }
    }
    public class DailyBonusItemData
    {
        [JsonProperty("reward")] public GalraLio.MyGym.Data.Cost Reward { get; set; }
        [JsonProperty("claimed")] public bool Claimed { get; set; }
    }

    [SaveComponent("Equipment")]
    public class EquipmentSaveModel : IComponentSave
    {
        [JsonProperty("equipmentData")] public List<EquipmentData> Equipments { get; set; }
    }

    /// <summary>
    /// Holds the component key given at each declaration, for example "Rooms" for RoomsSaveModel.
    /// It stores only a string.
    /// </summary>
    public class SaveComponentAttribute : Attribute
    {
        public SaveComponentAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [SaveComponent("JuiceBarData")]
    public class JuiceBarSaveModel : IComponentSave
    {
        /// <summary>
        /// A new instance starts with 2 order slots, and a save that omits orderSlotsAvailable
        /// keeps that value on load.
        /// </summary>
        public const int DefaultSlotsCount = 2;
        [JsonProperty] public int orderSlotsAvailable = DefaultSlotsCount;
        /// <summary>
        /// 8 here and 16 below are only starting capacities, not limits, and both collections grow
        /// as needed.
        /// </summary>
        [JsonProperty] public List<JuiceOrder> orders = new List<JuiceOrder>(8);
        [JsonProperty] public Dictionary<string, FruitTree> fruitTrees = new Dictionary<string, FruitTree>(16);
    }

    [SaveComponent("LaneQuestPersistentData")]
    public class LaneQuestSaveModel : IComponentSave
    {
        /// <summary>
        /// The JSON key is the literal "fisrtEnter", not the field name. Changing that string would
        /// stop existing saves from filling firstEnter, which would then stay true.
        /// </summary>
        [JsonProperty(PropertyName = "fisrtEnter")]
        public bool firstEnter = true;

        /// <summary>
        /// This is the questDatas array whose rewards PlatinumCurrencyExtractor retags during the
        /// 22-to-23 step.
        /// </summary>
        public SportLaneQuestData[] questDatas;
        /// <summary>
        /// A jagged array, stored as an array of arrays.
        /// </summary>
        public SportObjectiveData[][] objectiveDatas;
        public Quests.SportQuest.SportLaneQuest.LaneQuestState questState;
        public GalraLio.MyGym.Core.Timer.TimerFloat questStateTimer;
        public bool isLastProgressAccumulationFailed;
    }

    [SaveComponent("InGameNews")]
    public class NewsSaveModel : IComponentSave
    {
        public List<NewsEntrySaveModel> News { get; set; }    
    }

    public class NewsEntrySaveModel
    {
        public string Id { get; set; }
        
        /// <summary>
        /// A null Message is left out when writing, and a null in the JSON is skipped when reading.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<NewsLocalization> Message { get; set; }
        
        public DateTime Date { get; set; }
        
        public bool IsAcquired { get; set; }
        
        public bool FullSerialization { get; set; }
        
        public bool ShowOnstartup { get; set; }
        
        /// <summary>
        /// The element type is an interface that Json.NET cannot create by itself, so
        /// CurrenciesListJsonConverter handles the list. A null list is left out, as with Message.
        /// </summary>
        [JsonConverter(typeof(CurrenciesListJsonConverter))]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<ICurrency> CurrenciesReward { get; set; }
    }

    /// <summary>
    /// Its data key is the object that WalletExtractor reads coins and fitBucks from in old saves.
    /// </summary>
    [SaveComponent("PlayerProfile")]
    public class ProfileSaveModel : IComponentSave
    {
        public GalraLio.MyGym.Data.PlayerProfile.PlayerProfileData data;
        /// <summary>
        /// The field name, spelled as it is, is the JSON key.
        /// </summary>
        public GalraLio.MyGym.Core.Advertisements.AdvertisementsData adverticementsData;
    }

    /// <summary>
    /// Keyed InAppPurchases, which is the property ShopSaveDivider creates with purchaseHistory
    /// kept.
    /// </summary>
    [SaveComponent("InAppPurchases")]
    public class PurchasesSaveModel : IComponentSave
    {
        [JsonProperty("purchaseHistory")]
        public List<GalraLio.MyGym.Logic.Shop.Facade.PurchaseHistoryItem> PurchaseHistory { get; set; }
    }

    [SaveComponent("DailyQuests")]
    public class DailyQuestsSaveModel : IComponentSave
    {
        /// <summary>
        /// Starts as an empty list, so a save without questsData gives an empty list rather than
        /// null.
        /// </summary>
        public List<DailyQuestData> questsData = new List<DailyQuestData>();
    }

    /// <summary>
    /// Inherits claimed, type, iterationsDone and isNew from QuestSaveModel.
    /// </summary>
    public class DailyQuestSaveModel : QuestSaveModel
    {
        /// <summary>
        /// Both rewards stay -1 when their keys are missing from the JSON.
        /// </summary>
        [JsonProperty("rewardCoins")] public int RewardCoins { get; set; } = -1;
        [JsonProperty("rewardExp")] public int RewardExp { get; set; } = -1;

        [JsonProperty("dailyQuestType")] public DailyQuestType DailyQuestType { get; set; }
        [JsonProperty("iterationsGoal")] public int IterationsGoal { get; set; }
        [JsonProperty("relatedId")] public int RelatedId { get; set; }
        [JsonProperty("exercise")] public Exercise Exercise { get; set; }
        [JsonProperty("equipment")] public EstateType Equipment { get; set; }
        [JsonProperty("complexity")] public float Complexity { get; set; }
    }

    [SaveComponent("JuiceQuests")]
    public class JuiceQuestsSaveModel : IComponentSave
    {
        /// <summary>
        /// Pairs each objective with its juicer id so the objectives can be stored as a plain list.
        /// Its public fields are written as juicerId and data.
        /// </summary>
        public struct JuiceQuestObjectiveDataWrapper
        {
            public JuiceQuestObjectiveDataWrapper(int juicerId, JuiceQuestObjectiveData data)
            {
                this.juicerId = juicerId;
                this.data = data;
            }

            public int juicerId;
            public JuiceQuestObjectiveData data;
        }

        public List<JuiceQuestData> questsData = new List<JuiceQuestData>();
        public List<JuiceQuestObjectiveDataWrapper> questsObjectiveData = new List<JuiceQuestObjectiveDataWrapper>();
    }

    public class JuiceQuestSaveModel : QuestSaveModel
    {
        /// <summary>
        /// The private setter is still filled on read, because the property carries JsonProperty.
        /// </summary>
        [JsonProperty("juicerId")] public int JuicerId { get; private set; }
    }

    /// <summary>
    /// Has the same juicerId and data keys as the wrapper, but data is typed as
    /// JuiceQuestObjectiveSaveModel.
    /// </summary>
    public class JuiceQuestSummary
    {
        [JsonProperty("juicerId")] public int JuicerId { get; private set; }
        [JsonProperty("data")] public JuiceQuestObjectiveSaveModel Data { get; private set; }
    }

    public class JuiceQuestObjectiveSaveModel : QuestObjectiveSaveModel
    {
        [JsonProperty("amount")] public int Amount { get; set; }
    }

    /// <summary>
    /// Iteration counters shared by objective models. Both keys are read into private setters
    /// through JsonProperty.
    /// </summary>
    public abstract class QuestObjectiveSaveModel
    {
        [JsonProperty("iterationsDone")] public int IterationsDone { get; private set; }
        [JsonProperty("iterationsGoal")] public int IterationsGoal { get; private set; }
    }

    /// <summary>
    /// IsReference makes Json.NET write $id for the first occurrence of an instance and $ref for
    /// repeats, and resolve them when reading. This applies to every subclass.
    /// </summary>
    [JsonObject(IsReference = true)]
    public abstract class QuestSaveModel
    {
        [JsonProperty("claimed")] public bool Claimed { get; private set; }
        [JsonProperty("type")] public QuestType Type { get; private set; }
        [JsonProperty("iterationsDone")] public int IterationsDone { get; private set; }
        [JsonProperty("isNew")] public bool IsNew { get; private set; }
    }

    [SaveComponent("VisitorQuests")]
    public class VisitorQuestsSaveModel : IComponentSave
    {
        /// <summary>
        /// Same pattern as the juice wrapper, pairing visitorId with its objective so the
        /// objectives fit in a list.
        /// </summary>
        public struct VisitorQuestObjectiveDataWrapper
        {
            public VisitorQuestObjectiveDataWrapper(int visitorId, VisitorQuestObjectiveData data)
            {
                this.visitorId = visitorId;
                this.data = data;
            }

            public int visitorId;
            public VisitorQuestObjectiveData data;
        }

        public List<VisitorQuestData> questsData = new List<VisitorQuestData>();
        public List<VisitorQuestObjectiveDataWrapper> questsObjectiveData = new List<VisitorQuestObjectiveDataWrapper>();
    }

    public class VisitorQuestSaveModel : QuestSaveModel
    {
        [JsonProperty("visitorId")] public int VisitorId { get; private set; }
    }

    public class VisitorQuestSummary
    {
        [JsonProperty("visitorId")] public int VisitorId { get; private set; }
        [JsonProperty("data")] public VisitorQuestObjectiveSaveModel Data { get; private set; }
    }

    public class VisitorQuestObjectiveSaveModel : QuestObjectiveSaveModel
    {
        [JsonProperty("exercise")] public Exercise Exercise { get; private set; }
        [JsonProperty("accumulatedExperienceReward")] public int AccumulatedExperienceReward { get; private set; }
        [JsonProperty("accumulatedCoinsReward")] public int AccumulatedCoinsReward { get; private set; }
        [JsonProperty("equipmentUpgradeLevel")] public int EquipmentUpgradeLevel { get; private set; }
        [JsonProperty("rewardType")] public QuestRewardType RewardType { get; private set; }
        [JsonProperty("exerciseType")] public ExerciseType ExerciseType { get; private set; }
        /// <summary>
        /// This class's own "type" key holds a VisitorQuestType. It does not clash with
        /// QuestSaveModel's "type", because this class derives from QuestObjectiveSaveModel.
        /// </summary>
        [JsonProperty("type")] public VisitorQuestType Type { get; private set; }
    }

    [SaveComponent("RankAchievements")]
    public class RankAchievementsSaveModel : IComponentSave
    {
        /// <summary>
        /// A save without currentRank loads as rank 1.
        /// </summary>
        public int currentRank = 1;
        public List<RankAchievementsTaskData> tasksData = new List<RankAchievementsTaskData>();
    }

    [SaveComponent("Rooms")]
    public class RoomsSaveModel : IComponentSave
    {
        /// <summary>
        /// RoomType keys are written as enum names, and the converters look up the room by the
        /// string "Club" under roomsData.
        /// </summary>
        [JsonProperty("roomsData")] public Dictionary<RoomType, RoomData> Rooms { get; set; }
    }

#endregion
#endregion    
}
