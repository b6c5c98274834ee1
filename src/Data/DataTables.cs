/*
 * Holds game data tables, each read into a property tagged with a remote configuration key, and
 * exposes them through one shared instance. The tables must be assigned and CurrencyFactory
 * injected before PostProcess runs. PostProcess resolves shop prices into currencies first, then
 * builds derived data: gendered name subsets, linked daily bonus days and boxes, cross-links
 * between estate types, exercises and shop prices, sport exercise names and the experience
 * threshold array. Several steps rely on earlier ones, such as the estate price binding, which
 * needs the price configs already resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using GalraLio.MyGym.Data.DailyBonus;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.Data.IAP;
using GalraLio.MyGym.Data.News;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.Quests.SportQuest;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Data.RemoteConfiguration;
using GalraLio.MyGym.Data.RemoteConfiguration.PostProcessors;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.DataProcessing.CSV;
using GalraLio.MyGym.Logic.Configs;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.Logic.WheelOfFortune;
using UnityEngine;
using JuiceRecipesTableData = GalraLio.MyGym.Data.JuiceBar.JuiceRecipesTableData;
using FruitTreeDefinition = GalraLio.MyGym.Data.JuiceBar.FruitTreeDefinition;

namespace GalraLio.MyGym.Data {
	/// <summary>
	/// Container for game data received from the remote configuration.
	/// </summary>
	public class DataTables {

		private static DataTables _instance;

		/// <summary>
		/// Created on first access and kept for the life of the process; nothing here replaces or
		/// clears it.
		/// </summary>
		public static DataTables instance {
			get { return _instance ?? (_instance = new DataTables()); }
		}

		/// <summary>
		/// Used only by PostDeserializeShopConfig, so it must be set before PostProcess is called.
		/// </summary>
		[Inject] public CurrencyFactory CurrencyFactory { get; set; }

		/// <summary>
		/// Contains person first names data.
		/// </summary>
		[ConfigProperty(Key = "FirstName")]
		public Dictionary<int, PersonName> personFirstNames { get; set; }

		/// <summary>
		/// Contains person last names data.
		/// </summary>
		[ConfigProperty(Key = "LastName")]
		public Dictionary<int, PersonName> personLastNames { get; set; }

		// Contains deserialized data
		[ConfigJsonProperty(Key = "EquipmentShop")]
		public EquipDecorShopConfig[] shopEquip { get; set; }

		[ConfigJsonProperty(Key = "DecorShop")]
		public EquipDecorShopConfig[] shopDecor { get; set; }

		[ConfigJsonProperty(Key = "FloorShop")]
		public InteriorShopConfig[] FloorShop { get; set; }

		[ConfigJsonProperty(Key = "WallShop")]
		public InteriorShopConfig[] WallShop { get; set; }

		[ConfigJsonProperty(Key = "SportResourceShop")]
		public SportResourceConfig[] sportResources { get; set; }

		[ConfigJsonProperty(Key = "SportEquipShop")]
		public SportEquipConfig[] sportEquipment { get; set; }

		[ConfigJsonProperty(Key = "public_news")]
		public PublicNewsConfig[] PublicNews { get; set; }

		[ConfigJsonProperty(Key = "Bank", IsMultiConfig = true)]
		public BankItemConfig[] BankConfig { get; set; }

		[ConfigProperty(Key = "ResourceShop")]
		public Dictionary<string, ResourceShopInfo> resourceShop { get; set; }

		/// <summary>
		/// Contains room resizing data.
		/// </summary>
		[ConfigProperty]
		public Dictionary<RoomExpandInfo.Key, RoomExpandInfo> expand { get; set; }

		[ConfigProperty]
		public PlayerLevelData[] playerLevels { get; set; }

		[ConfigProperty]
		public StorageCapacity[] storageCapacity { get; set; }

		[ConfigProperty]
		public Costume[] costumes { get; set; }

		[ConfigProperty]
		public DailyBonusReward[] dailyBonusRewards { get; set; }

		/// <summary>
		/// Has no config key; LinkDailyBonusTables builds it from scratch, keyed by box id, so one
		/// box object is shared by every day that refers to that id.
		/// </summary>
		public Dictionary<int, DailyBonusBox> dailyBonusBoxes { get; private set; }

		/// <summary>
		/// Although tagged, PostProcess replaces this array with one built from _dailyBonusDays,
		/// which is why its setter is private.
		/// </summary>
		[ConfigProperty]
		public DailyBonusDay[] dailyBonusDays { get; private set; }

		[ConfigProperty(Key = "style")]
		public StyleCapacity[] styleCapacity { get; set; }

		[ConfigProperty(Key = "Equipment")]
		public Dictionary<int, EstateType> estateTypes { get; set; }

		[ConfigProperty]
		public Dictionary<EquipmentUpgradeInfo.Key, EquipmentUpgradeInfo> equipmentUpgrades { get; set; }

		[ConfigProperty(Key = "_actions")]
		public Dictionary<int, Exercise> exercises { get; set; }

		[ConfigProperty(Key = "TrainerNames")]
		public Dictionary<int, TrainerName> trainerNames { get; set; }

		// Deserialized data post process
		public Dictionary<int, PersonName> personFirstNamesMale { get; set; }
		/// <summary>
		/// Filled by PostProcess from the male and female flags of personFirstNames; a name with
		/// both flags appears in both subsets, and with neither in none. Both stay null if the
		/// source table is missing.
		/// </summary>
		public Dictionary<int, PersonName> personFirstNamesFemale { get; set; }

		public Dictionary<int, PersonName> personLastNamesMale { get; set; }
		public Dictionary<int, PersonName> personLastNamesFemale { get; set; }

		[ConfigProperty(Key = "IAP_Android")]
		public Dictionary<string, IAPEntryData> iapEntries { get; set; }

		[ConfigProperty]
		public SportExercise[] sportExercises { get; set; }

		[ConfigProperty]
		public Dictionary<SportsmanType, SportsmanData> sportsmen { get; set; }

		[ConfigProperty(Key = "SportListCapacity")]
		public SportsmenStorageCapacity[] sportsmenStorageCapacity { get; set; }

		[ConfigProperty]
		public PersonPhrase[] personsPhrases { get; set; }

		[ConfigProperty(Key = "Capacity")]
		public CapacityLevels[] capacityLevels { get; set; }

		[ConfigProperty(Key = "LaneQuestsCount")]
		public LaneQuestsCount[] laneQuestsCounts { get; set; }

		[ConfigProperty]
		public SportCostume[] sportCostumes { get; set; }

		[ConfigProperty(Key = "RankAchievement")]
		public RankAchievementTableData[] rankAchievements { get; set; }

		/// <summary>
		/// Shares the "RankAchievement" key with rankAchievements, so the same table is read a
		/// second time as a different row type.
		/// </summary>
		[ConfigProperty(Key = "RankAchievement")]
		public RankAchievementTableDataSocial[] rankAchievementsSocial { get; set; }

		[ConfigProperty]
		public Dictionary<int, RankReward> rankReward { get; set; }

		[ConfigProperty]
		public JuiceRecipesTableData[] juiceRecipes { get; set; }

		[ConfigProperty]
		public FruitTreeDefinition[] fruitTrees { get; set; }

		[ConfigProperty]
		public TrainerLevels[] trainerLevels { get; set; }

		[ConfigProperty(Key = "TrainersUnlocks")]
		public TrainerUnlock[] trainerUnlocks { get; set; }

		/// <summary>
		/// Derived in PostProcess: entry i is playerLevels[i].exp, so indices match playerLevels.
		/// </summary>
		public int[] experienceLevels { get; set; }

		[ConfigJsonProperty(Key = "offers", IsMultiConfig = true)]
		public SpecialOfferInfo[] specialOffers { get; private set; }

		[ConfigJsonProperty(Key = "_balance", PostProcessor = typeof(TempPostProcessor))]
		public BalanceData.BalanceData balanceData { get; set; }

		/// <summary>
		/// Raw rows that LinkDailyBonusTables turns into dailyBonusDays and dailyBonusBoxes.
		/// </summary>
		[ConfigProperty(Key = "DailyBonusDays")]
		public DailyBonusDayData[] _dailyBonusDays { get; set; }

		[ConfigJsonProperty(Key = "WheelOfFortune")]
		public WheelOfFortuneConfig WheelOfFortuneConfig { get; set; }

		[ConfigJsonProperty(Key = "features", IsMultiConfig = true)]
		public FeatureConfig[] Features { get; set; }

		[ConfigJsonProperty(Key = "RewardedVideoGlobals")]
		public RewardedVideoGlobalsConfig RewardedVideoGlobalsConfig { get; set; }

		[ConfigJsonProperty(Key = "RewardedVideoPlacements")]
		public RewardedVideosPlacements RewardedVideosPlacements { get; set; }

		[ConfigJsonProperty(Key = "InterstitialAdsSettings")]
		public InterstitialAdsSettings InterstitialAdsSettings { get; set; }

		[ConfigJsonProperty(Key = "InterstitialAdsPlacements")]
		public InterstitialAdsPlacements InterstitialAdsPlacements { get; set; }

		[ConfigProperty(Key = "privacy_policy")]
		public string PrivacyPolicy { get; set; }

		[ConfigProperty(Key = "terms_of_use")]
		public string TermsOfUse { get; set; }

		/// <summary>
		/// The texts, keyed by text id; each row has one column per language (eng, ru...).
		/// </summary>
		[ConfigProperty(Key = "Localization")]
		public Dictionary<string, CsvData> localization { get; set; }

		/// <summary>
		/// Currencies are resolved first because BindShopDataToEstates builds ItemPrice objects
		/// from the resolved price configs. Every table iterated here except the name tables must
		/// be non-null, as only those two are checked.
		/// </summary>
		public void PostProcess() {
			PostDeserializeCurrencies();

			// Leaves only non-null entries, so later readers of Features need no null checks.
			Features = Features.Where(config => config != null).ToArray();

			foreach (var recipe in juiceRecipes) {
				recipe.UpdateIngredients();
			}
			
			if (personFirstNames != null) {
				personFirstNamesMale = personFirstNames.Where(name => name.Value.male)
					.ToDictionary(pair => pair.Key, pair => pair.Value);
				personFirstNamesFemale = personFirstNames.Where(name => name.Value.female)
					.ToDictionary(pair => pair.Key, pair => pair.Value);
			} else {
				Debug.LogErrorFormat("Failed to parse person's first names  data file \"{0}\".",
					"FirstName");
			}

			if (personLastNames != null) {
				personLastNamesMale = personLastNames.Where(name => name.Value.male)
					.ToDictionary(pair => pair.Key, pair => pair.Value);
				personLastNamesFemale = personLastNames.Where(name => name.Value.female)
					.ToDictionary(pair => pair.Key, pair => pair.Value);
			} else {
				Debug.LogErrorFormat("Failed to parse person's last names data file \"{0}\".",
					"LastName");
			}

			LinkDailyBonusTables();

			// Both estate passes depend only on estateTypes and exercises, so their relative order
			// does not change the result.
			BindEstateTypesToExercises();
			BindExercisesToEstateTypes();
			BindShopDataToEstates();

			BindSportExerciseNames();

			// For example, exp values 0, 100 and 250 in three level rows give {0, 100, 250}.
			experienceLevels = playerLevels.Select(x => x.exp).ToArray();
		}

		private void PostDeserializeCurrencies() {
			PostSerializeConfigList(shopEquip);
			PostSerializeConfigList(shopDecor);
			PostSerializeConfigList(FloorShop);
			PostSerializeConfigList(WallShop);
			PostSerializeConfigList(sportResources);
			PostSerializeConfigList(sportEquipment);
			PostSerializeConfigList(BankConfig);
		}

		/// <summary>
		/// Each typed config array is passed here as a sequence of IHasPriceConfig. A null array
		/// would throw when enumerated.
		/// </summary>
		private void PostSerializeConfigList(IEnumerable<IHasPriceConfig> configs) {
			foreach (var shopItemConfig in configs) {
				PostDeserializeShopConfig(shopItemConfig);
			}
		}

		/// <summary>
		/// Config entries without a price are left unchanged. If resolving with
		/// CurrencyFactory.Create throws, the price is resolved again with CreateCoins. That second
		/// call is outside the try, so a failure there propagates to PostProcess.
		/// </summary>
		private void PostDeserializeShopConfig(IHasPriceConfig config) {
			try {
				var priceConfig = config.PriceConfig;
				if (priceConfig == null) {
					return;
				}
					
				priceConfig.PostDeserialize(CurrencyFactory.Create);
			} catch (Exception) {
				config.PriceConfig.PostDeserialize(CurrencyFactory.CreateCoins);
			}
		}

		/// <summary>
		/// Only Equipment and ActiveDecor estates are linked back from their exercises. Negative
		/// ids are skipped without an error, unknown ids are logged. If several estates list the
		/// same exercise, the last one enumerated becomes its equipment. If an estate has several
		/// tier 3 exercises, the stats of the last one win.
		/// </summary>
		private void BindEstateTypesToExercises() {
			foreach (var equipmentItem in estateTypes) {
				if (equipmentItem.Value.itemType != EstateType.Subtype.Equipment &&
				    equipmentItem.Value.itemType != EstateType.Subtype.ActiveDecor) {
					continue;
				}

				var equipment = equipmentItem.Value;

				foreach (int exId in equipmentItem.Value.exercisesIds) {
					if (exId < 0) continue;

					Exercise exercise;
					if (exercises.TryGetValue(exId, out exercise)) {
						exercise.equipment = equipment;
						if (exercise.tier == 3) { // Maximum tier
							equipment.stats = exercise.stats;
						}
					} else {
						Debug.LogErrorFormat("Invalid exercise ID {0} int Equipment {1} ({2})", exId, equipmentItem.Key, equipmentItem.Value.locNameId);
					}
				}
			}
		}

		/// <summary>
		/// Runs for every estate type, whatever its subtype. The result array is index-aligned with
		/// exercisesIds: negative or unknown ids leave null at their position, so ids {5, -1, 9}
		/// give {exercise 5, null, exercise 9}.
		/// </summary>
		private void BindExercisesToEstateTypes() {
			foreach (var estateTypeEntry in estateTypes) {
				Exercise[] exs = new Exercise[estateTypeEntry.Value.exercisesIds.Length];
				for (int i = 0; i < estateTypeEntry.Value.exercisesIds.Length; i++) {
					int exId = estateTypeEntry.Value.exercisesIds[i];

					if (exId >= 0) {
						exercises.TryGetValue(estateTypeEntry.Value.exercisesIds[i], out exs[i]);
					}
				}
				estateTypeEntry.Value.exercises = exs;
			}
		}

		/// <summary>
		/// Equipment prices come from shopEquip and Decor prices from shopDecor, matched by Id
		/// against the estate id, with the first match taken. Other subtypes, including
		/// ActiveDecor, and estates without a matching row keep whatever price they already had.
		/// </summary>
		private void BindShopDataToEstates() {
			foreach (var item in estateTypes.Values) {
				EquipDecorShopConfig config = null;
				if (item.itemType == EstateType.Subtype.Equipment) {
					config = shopEquip.FirstOrDefault(c => c.Id == item.id);
				} else if (item.itemType == EstateType.Subtype.Decor) {
					config = shopDecor.FirstOrDefault(c => c.Id == item.id);
				}

				if (config != null) {
					item.price = new ItemPrice(config.PriceConfig);
				}
			}
		}

		/// <summary>
		/// Builds one DailyBonusDay per raw row, in the same order, copying its day number and
		/// level and attaching the box named by box1.
		/// </summary>
		private void LinkDailyBonusTables() {
			dailyBonusBoxes = new Dictionary<int, DailyBonusBox>();

			dailyBonusDays = new DailyBonusDay[_dailyBonusDays.Length];

			// With boxCount at 1 the inner loop runs once per day, boxName is always "box1", and
			// only the box1 column is read.
			int boxCount = 1;

			for (int dayIdx = 0; dayIdx < dailyBonusDays.Length; dayIdx++) {
				var day = new DailyBonusDay();
				dailyBonusDays[dayIdx] = day;
				for (int i = 0; i < boxCount; i++) {
					var boxName = "box" + (i + 1);

					var bonusTableData = _dailyBonusDays[dayIdx];

					day.dayIdx = bonusTableData.day;
					day.level = bonusTableData.level;

					var box = bonusTableData.box1;
					// A box id of -1 means the row names no box. The day is still created, without
					// boxes, and an error is logged.
					if (box != -1) {
						if (!dailyBonusBoxes.ContainsKey(box)) {
							dailyBonusBoxes.Add(box, new DailyBonusBox());
						}

						var dailyBonusBox = dailyBonusBoxes[box];
						BindRewardsToBox(dailyBonusBox, box);
						day.boxes.Add(dailyBonusBox);
					} else {
						Debug.LogError("LinkDailyBonusTables no box id for " + boxName);
					}
				}
			}
		}

		/// <summary>
		/// Collects the rewards whose boxId equals id into the box, keeping the order of
		/// dailyBonusRewards.
		/// </summary>
		private void BindRewardsToBox(DailyBonusBox box, int id) {
			if (box == null) {
				Debug.LogError("BindRewardsToBox : null box");
				return;
			}

			// Boxes are shared between days, so a box that already has rewards was filled on an
			// earlier day. Filling it again would duplicate its rewards.
			if (box.rewards.Count > 0) return;
			
			foreach (var reward in dailyBonusRewards) {
				if (reward.boxId == id) {
					box.rewards.Add(reward);
				}
			}
		}

		/// <summary>
		/// Copies the localization id of the sportsman each exercise trains toward. Exercises whose
		/// sportsman type is not in sportsmen get an empty string instead of null.
		/// </summary>
		private void BindSportExerciseNames() {
			foreach (var sportExercise in sportExercises) {
				if (sportsmen.ContainsKey(sportExercise.trainTo)) {
					sportExercise.sportLocNameId = sportsmen[sportExercise.trainTo].locNameId;
				} else {
					sportExercise.sportLocNameId = string.Empty;
				}
			}
		}
	}
}
