/*
 * JSON config types for ad settings, each property bound to its key by JsonProperty. The rewarded
 * video globals and interstitial settings divide play into periods bounded by player level, each
 * with its own view count, reset time or cooldown, and payers get separate view counts. Their
 * private setters mean only deserialization fills them. Placement configs pair a placement string
 * with a minimum level, and subclasses add values for one placement: a reward, a coin threshold,
 * or views and reset.
 */
using Newtonsoft.Json;

namespace GalraLio.MyGym.Data
{
	/// <summary>
	/// Period one runs from StartLevel up to EndOfPeriodOneLevel; period two has its own view count
	/// and reset time with no end level given.
	/// </summary>
	[JsonObject]
	public class RewardedVideoGlobalsConfig
	{
		[JsonProperty("startLevel")]
		public int StartLevel { get; private set; }

		[JsonProperty("endOfPeriodOneLevel")]
		public int EndOfPeriodOneLevel { get; private set; }

		[JsonProperty("viewsForPeriodOne")]
		public int ViewsForPeriodOne { get; private set; }

		[JsonProperty("viewsForPeriodOne_payers")]
		public int ViewsForPeriodOnePayers { get; private set; }

		[JsonProperty("resetTimeForPeriodOne")]
		public int ResetTimeForPeriodOne { get; private set; }

		[JsonProperty("viewsForPeriodTwo")]
		public int ViewsForPeriodTwo { get; private set; }

		[JsonProperty("viewsForPeriodTwo_payers")]
		public int ViewsForPeriodTwoPayers { get; private set; }

		[JsonProperty("resetTimeForPeriodTwo")]
		public int ResetTimeForPeriodTwo { get; private set; }
	}

    /// <summary>
    /// Three cooldowns for three periods, split at EndOfPeriodOneLevel and EndOfPeriodTwoLevel.
    /// </summary>
    [JsonObject]
    public class InterstitialAdsSettings
    {
        [JsonProperty("startLevel")]
        public int StartLevel { get; private set; }
        
        [JsonProperty("cooldownForPeriodOne")]
        public int CooldownForPeriodOne { get; private set; }
        
        [JsonProperty("endOfPeriodOneLevel")]
        public int EndOfPeriodOneLevel { get; private set; }

        [JsonProperty("cooldownForPeriodTwo")]
        public int CooldownForPeriodTwo { get; private set; }
        
        [JsonProperty("endOfPeriodTwoLevel")]
        public int EndOfPeriodTwoLevel { get; private set; }
        
        [JsonProperty("cooldownForPeriodThree")]
        public int CooldownForPeriodThree { get; private set; }
    }
    
    /// <summary>
    /// Holds one placement config for each of the three interstitial placements.
    /// </summary>
    [JsonObject]
    public class InterstitialAdsPlacements
    {
        [JsonProperty("FriendVisit")]
        public PlacementConfig FriendVisit { get; set; }
        [JsonProperty("DailyQuestClaim")]
        public PlacementConfig DailyQuestClaim { get; set; }
        [JsonProperty("AchievementClaim")]
        public PlacementConfig AchievementClaim { get; set; }
    }

    [JsonObject]
    public class PlacementConfig
    {
        [JsonProperty("placementStr")] 
        public string PlacementStr { get; set; }
        
        [JsonProperty("minLevel")]
        public int MinLevel { get; set; }
    }
        
    /// <summary>
    /// Inherits its own placementStr and minLevel from PlacementConfig and also holds the four
    /// nested placement configs.
    /// </summary>
    [JsonObject]
    public class RewardedVideosPlacements : PlacementConfig
    {
        [JsonProperty("tvBox")]
        public TvBox TvBox { get; set; }
        
        [JsonProperty("dailyQuestWindow")]
        public DailyQuestWindow DailyQuestWindow { get; set; }

        [JsonProperty("wheelOfFortune")]
        public WheelOfFortune WheelOfFortune { get; set; }
     
        [JsonProperty("doubleCoins")]
        public DoubleCoins DoubleCoins { get; set; }
    }
    
    /// <summary>
    /// Adds no fields beyond PlacementConfig.
    /// </summary>
    [JsonObject]
    public class DailyQuestWindow : PlacementConfig
    {
    }
    [JsonObject]
    public class DoubleCoins : PlacementConfig
    {
        [JsonProperty("minCoinsToStart")]
        public int MinCoinsToStart { get; set; }
    }
    
    [JsonObject]
    public class TvBox : PlacementConfig
    {
        [JsonProperty("reward")]
        public int Reward { get; set; }
    }
    
    [JsonObject]
    public class WheelOfFortune : PlacementConfig
    {
        [JsonProperty("views")]
        public int Views { get; set; }
        
        [JsonProperty("reset")]
        public int Reset { get; set; }
    }
}
