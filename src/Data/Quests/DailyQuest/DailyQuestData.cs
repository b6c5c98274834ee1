/*
 * Saved state of a daily quest: its kind, target count, a related id, exercise, equipment type, a
 * complexity value, the reward resource, and coin and experience rewards.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.Quests.DailyQuest
{
  [JsonObject(MemberSerialization.OptIn, IsReference = true)]
  public class DailyQuestData : BaseQuestData
  {
    #region Fields
    [JsonProperty]
    public DailyQuestType dailyQuestType;
    [JsonProperty]
    public int iterationsGoal;

    [JsonProperty]
    public int relatedId;
    [JsonProperty]
    public Exercise exercise;
    [JsonProperty]
    public EstateType equipment;
    [JsonProperty]
    public float complexity;
    
    [JsonProperty]
    public StorableType rewardResource;
    
    /// <summary>
    /// The coin and experience rewards start at -1 rather than 0.
    /// </summary>
    [JsonProperty]
    public int rewardCoins = -1;
    [JsonProperty]
    public int rewardExp = -1;
    #endregion

    #region Constructors
    public DailyQuestData()
            : base(QuestType.Daily)
    {
    }
    #endregion
  }
}
