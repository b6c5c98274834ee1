/*
 * Runs the juice bar room: a queue of timed juice orders, fruit trees that regrow fruit, and the
 * save data behind both. Subscribe caches the recipe table and hooks room-unlock, level-up,
 * transfer and exercise-switch events, and Start resolves the room name that the feature gate
 * checks. Make spends a recipe's cost and calls AddToOrders, which starts each new order's timer
 * after the longest one already queued. ClaimOrder pays out one juice and advances every timer.
 * The shared `data` model holds the raw orders and trees. OnLoaded wraps them in logic objects,
 * OnPostLoad applies offline time, and RegenFruitsJob ticks the trees every frame once the bar can
 * be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Logic.Tutorial.Sequences;
using GalraLio.MyGym.Logic.Scenarios.Tutorial.Sequences;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.Logic.JuiceBar.Facade
{
	public class LogicJuiceBar : LogicComponent<PresentationJuiceBarBase, LogicJuiceBar>, IPersistent<JuiceBarSaveModel>
	{
		public event OnJuicerTransfer OnJuicerTransfer;
		public event OnJuiceConsumeStarted OnJuiceConsumeStarted;
		public event OnJuiceConsumeEnded OnJuiceConsumeEnded;
		public event Action onJuiceAddInOrder;
		public event Action onJuiceOrderClaim;
		public event Action<string, int> onFruitCollected;

		/// <summary>
		/// Lowest level among all recipes, set in Subscribe.
		/// </summary>
		public int levelMin { get; private set; }
		public List<StorableType> availableJuices => GetAvailableJuices();
		public List<StorableType> availableFruits => GetAvailableFruits();
		/// <summary>
		/// Logic wrappers over the saved orders in data.orders; both lists gain and lose entries
		/// together.
		/// </summary>
		List<JuiceOrderLogic> orders = new List<JuiceOrderLogic>(16);

		public List<JuiceOrderLogic> Orders => orders;

		/// <summary>
		/// Tree logic keyed by definition name, filled once per load by PrepareTreesData.
		/// </summary>
		private readonly Dictionary<string, FruitTreeLogic> fruitTrees = new Dictionary<string, FruitTreeLogic>(16);

		public Dictionary<string, FruitTreeLogic> FruitTrees => fruitTrees;

		JuiceRecipesTableData[]			juiceRecipes;
		JuiceBarSaveModel				data = new JuiceBarSaveModel();
		
		[Inject] public IRoomManager					RoomManager { get; set; }
		[Inject] public IPersonManager					PersonManager { get; set; }
		[Inject] public IPlayerProfileManager			PlayerProfile { get; set; }
		[Inject] public IRewarder						Rewarder { get; set; }
		[Inject] public LogicTutorial					LogicTutorial { get; set; }
		[Inject] public LogicQuests						LogicQuests { get; set; }
		[Inject] public IEquipmentManager				EquipmentManager { get; set; }
		[Inject] public IStorage 						Storage { get; set; }

		public int orderSlotsAvailable => data.orderSlotsAvailable;

		public CanUseFeatureResult CanUseMyFeature => GetCanUseMyFeature();
		public JuiceQuestManager questManager => LogicQuests.juiceQuests;
		public string RoomName => roomName;

		/// <summary>
		/// Skip settings are built from balance data on first access and then reused.
		/// </summary>
		ISkipSettings cachedJuicerOrderSkipSettings = null;
		ISkipSettings cachedFruitTreeSkipSettings = null;

		public ISkipSettings JuicerOrderSkipSettings => cachedJuicerOrderSkipSettings ?? (cachedJuicerOrderSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.JuiceBar.juiceOrderSkipSettings));

		public ISkipSettings FruitTreeSkipSettings => cachedFruitTreeSkipSettings ?? (cachedFruitTreeSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.JuiceBar.fruitTreeSkipSettings));
		/// <summary>
		/// Juice types of orders whose timer has reached zero or below.
		/// </summary>
		public List<StorableType> UncollectedJuices => Orders.Where(order => order.Time.SecondsToFinish <= 0).Select(order => order.Type).ToList();
		public Priority LoadPriority => Priority.Simple;

		string roomName;

		protected override void Subscribe(PresentationJuiceBarBase presentationJuiceBar)
		{
			base.Subscribe(presentationJuiceBar);
			
			// Enumerable.Min throws on an empty sequence, so the recipe table must hold at least
			// one row before Subscribe runs.
			juiceRecipes = DataTables.instance.juiceRecipes;
			levelMin = juiceRecipes.Min(item => item.level);
			
			RoomManager.OnRoomUnlockComplete += OnRoomUnlockComplete;
			StaticEvent<LevelUpEvent.Delegate, int>.Event += OnLevelUpEvent;
			StaticEvent<CharacterTransferEvent.Delegate, Person, RoomType>.Event += OnCharacterTransferEvent;
			StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>.Event += OnCharacterSwitchExerciseEvent;
		}

		protected override void Unsubscribe(PresentationJuiceBarBase presentationJuiceBar)
		{
			base.Unsubscribe(presentationJuiceBar);

			RoomManager.OnRoomUnlockComplete -= OnRoomUnlockComplete;
			StaticEvent<LevelUpEvent.Delegate, int>.Event -= OnLevelUpEvent;
			StaticEvent<CharacterTransferEvent.Delegate, Person, RoomType>.Event -= OnCharacterTransferEvent;
			StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>.Event -= OnCharacterSwitchExerciseEvent;
		}

		protected override void Start()
		{
			base.Start();
			// Stays null until resolved here; GetCanUseMyFeature treats a null name as a room not
			// yet available.
			roomName = RoomManager.GetRoomNameOfType(RoomType.JuiceBar);
		}

		/// <summary>
		/// Checks run in order: no room name gives AvailableForUnlock; an expanded room gives
		/// CanUse; a room whose skippable is in a skip mode gives Pending; otherwise the player
		/// level is compared with the next expand level. Example: next level 7 and player level 5
		/// gives LockedNeededLevel with 7.
		/// </summary>
		CanUseFeatureResult GetCanUseMyFeature()
		{
			if (roomName is null)
				return new CanUseFeatureResult(CanUseFeatureResult.ResultType.AvailableForUnlock);

			Room myRoom = RoomManager.Get<JuiceBarRoom>();

			if (myRoom.ExpandLevel != 0)
				return new CanUseFeatureResult(CanUseFeatureResult.ResultType.CanUse);

			ISkippable skippable = myRoom.Skippable;
			if (skippable != null && skippable.SkipMode != SkipMode.None)
				return new CanUseFeatureResult(CanUseFeatureResult.ResultType.Pending);

			int lvl = RoomManager.Get(RoomType.JuiceBar).GetNextExpandLevel();

			bool levelCompleted = PlayerProfile.level >= lvl;
			return levelCompleted ?
				new CanUseFeatureResult(CanUseFeatureResult.ResultType.AvailableForUnlock) :
				new CanUseFeatureResult(CanUseFeatureResult.ResultType.LockedNeededLevel, lvl);
		}
		
		/// <summary>
		/// Picks without repeats. availableJuices builds a new list on each access, so removing
		/// picks never touches the recipe table. If the pool runs out, fewer than count juices are
		/// returned.
		/// </summary>
		public List<StorableType> GetRandomJuices(int count = 1)
		{
			var items = availableJuices;
			var result = new List<StorableType>();
			for (int i = 0; i < count; ++i)
			{
				if (items.Count > 0)
				{
					var randomItem = items[UnityEngine.Random.Range(0, items.Count)];
					result.Add(randomItem);
					items.Remove(randomItem);
				}
				else
				{
					return result;
				}
			}
			return result;
		}

		/// <summary>
		/// True when quests need more of this juice than storage and queued orders can supply.
		/// Example: quests need 3, storage has 1, one order is queued; 3 &gt; 2 gives true.
		/// </summary>
		public bool IsJuiceNeeded(StorableType juiceId)
		{
			int numJuices = Storage.GetResourcesCount(juiceId);
			int numJuicesInQuests = questManager.CountJuiceInQuests(juiceId);
			int numJuicesInOrders = Orders.Count(o => o.Type == juiceId);

			return numJuicesInQuests > numJuices + numJuicesInOrders;
		}

		public bool Make(JuiceRecipesTableData recipe)
		{
			if (recipe == null)
			{
				Debug.LogError("recipe is NULL");
				return false;
			}

			// All order slots are busy.
			if (Orders.Count >= data.orderSlotsAvailable)
				return false;

			var cost = recipe.cost;

			if (PlayerProfile.CanSpend(cost.ToItemPrice(), false))
			{
				PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo("Juice", recipe.loc_id), false);
				AddToOrders(recipe);
				return true;
			}

			// Too few resources: the presenter takes over the shortage flow, and this call still
			// reports false.
			presenter.BuyShortageOfFruits(recipe);
			return false;
		}

		/// <summary>
		/// Works out which parts of the cost are missing and their price in bucks. It spends those
		/// bucks, grants the missing resources, then spends the full recipe cost and queues the
		/// order. If the bucks cannot be spent, nothing changes.
		/// </summary>
		public bool BuyShortageOfFruits(JuiceRecipesTableData recipe)
		{
			var cost = recipe.cost;
			
			var shortage = PlayerProfile.GetPriceShortage(cost.ToItemPrice());
			var costOfShortage = Storage.GetExtraBucksPrice(shortage);

			var shortageMoneyInfo = new MoneyInfo("Fruits", "BuyWithBucks");
			
			if (PlayerProfile.SpendMoney(costOfShortage.ToItemPrice(), shortageMoneyInfo, false))
			{
				PlayerProfile.AddPriceAsReward(shortage, shortageMoneyInfo, true, false);
				var spendSuccess = PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo("Juice", recipe.loc_id), false);
				AddToOrders(recipe);
				return true;
			}
			
			return false;
		}

		public void OnOrderSlotUnlockClick()
		{
			// Slot purchases are blocked while any tutorial runs.
			if (LogicTutorial.IsAnyTutorialRunning)
				return;

			var cost = new Cost(Cost.CostType.BucksOnly, GetOrderUnlockCost());
			// The money label carries the number of the slot being bought, one past the current
			// count.
			if (PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo("JuiceBarSlot", "Slot_" + (data.orderSlotsAvailable+1).ToString()), false))
			{
				data.orderSlotsAvailable++;
				presenter.UpdateMakeJuice();
			}
		}

		/// <summary>
		/// Resolves the order's position. An order not in the list returns false without reaching
		/// the index overload.
		/// </summary>
		public bool ClaimOrder(JuiceOrderLogic juiceOrderLogic)
		{
			var idx = Orders.IndexOf(juiceOrderLogic);
			return idx >= 0 && ClaimOrder(idx);
		}

		public bool ClaimOrder(int idx)
		{
			// A full storage blocks the claim, except during a tutorial.
			if (Storage.IsFull && !LogicTutorial.IsAnyTutorialRunning)
			{
				StaticEvent<StorageIsFull.Delegate, bool>.Send(true);
				return false;
			}

			if (idx >= Orders.Count)
				return false;

			var d = Orders[idx];

			if(d.Time == null)
				return false;

			var timeLeft = d.Time.SecondsToFinish;

			// Every queued timer moves forward by the claimed order's remaining time, so claiming
			// early keeps later orders in step. Example: times 0, 30, 90 with index 1 claimed
			// become 0 or less, 0 and 60.
			foreach (var i in Orders)
			{
				i.Time.FastForward(timeLeft);
			}

			Rewarder.GiveReward(new ResourcesReward(d.Type,1,new MoneyInfo("Juice", "ClaimOrder")));

			StaticEvent<Achievements.MakeJuice.Delegate, StorableType>.Send(d.Type);
			
			Orders.RemoveAt(idx);

			// Lets the order remove its entry from the saved list, keeping data.orders in step
			// with Orders.
			d.Cleanup(data.orders);
			onJuiceOrderClaim?.Invoke();

			return true;
		}

		/// <summary>
		/// Counts juicers in this room that are not leaving or dead, leaving out those still in the
		/// queue. Returns 0 unless the feature is usable.
		/// </summary>
		public int GetEnteredClientsCount()
		{
			if(CanUseMyFeature.Type != CanUseFeatureResult.ResultType.CanUse)
				return 0;
			
			return PersonManager.persons.Values.Count(x => x is PersonJuicer &&
					x.roomName == roomName && x.isNotLeavingOrDead && x.state != Data.Person.PersonState.InQueue);
		}
		
		/// <summary>
		/// Like GetEnteredClientsCount, but queued juicers are counted too.
		/// </summary>
		public int GetCurrentClientsCount()
		{
			if(CanUseMyFeature.Type != CanUseFeatureResult.ResultType.CanUse)
				return 0;
			
			return PersonManager.persons.Values.Count(x => x is PersonJuicer &&
					x.roomName == roomName && x.isNotLeavingOrDead);
		}

		public int GetMaxClientsCount()
		{
			if (CanUseMyFeature.Type != CanUseFeatureResult.ResultType.CanUse)
				return 0;
			// Capacity is the number of juice-bar equipment pieces that meet their level
			// requirement and may be used.
			return EquipmentManager.equipment.Values.Count(x => x.roomName == RoomType.JuiceBar &&
				x.meetsLevelRequirement && x.isPotentiallyAvailableForUse);
		}

		/// <summary>
		/// Works only while the feature is usable. A name with no tree logs a warning and returns
		/// false.
		/// </summary>
		public bool TryUnlockTree(string fruitTreeName, bool force = false)
		{
			if (CanUseMyFeature.CanUse)
			{
				if (FruitTrees.TryGetValue(fruitTreeName, out var fruitTree))
					return fruitTree.TryToUnlock(force);
			
				Debug.LogWarningFormat("Logic error: Cannot find Fruit tree (or its definition) with name '{0}'.", fruitTreeName);
			}

			return false;
		}

		/// <summary>
		/// Returns -1 when the feature is not usable or the name is unknown, so callers can tell
		/// this apart from collecting 0. The event fires only when fruit was collected.
		/// </summary>
		public int CollectFruitsFromTree(string fruitTreeName)
		{
			var feature = CanUseMyFeature;
			if (feature.CanUse && FruitTrees.TryGetValue(fruitTreeName, out var fruitTree))
			{
				var numFruits = fruitTree.CollectFruits();

				if (numFruits > 0)
					onFruitCollected?.Invoke(fruitTreeName,numFruits);

				return numFruits;
			}
			return -1;
		}
		
		/// <summary>
		/// Scans for a break in order. A sort is needed when an order has less time left than the
		/// one before it, or when a finished order (0 or less) is followed by an unfinished one.
		/// Example: times 0 then 20 trigger a sort.
		/// </summary>
		public void CalcOrders()
		{
			if (Orders.Count < 1) return;
			var needToSort = false;
			var currTimeToFinish = Orders[0].Time.SecondsToFinish;

			foreach (var order in Orders)
			{
				if (currTimeToFinish > order.Time.SecondsToFinish ||
					(currTimeToFinish <= 0 && order.Time.SecondsToFinish > 0))
				{
					needToSort = true;
					break;
				}
				currTimeToFinish = order.Time.SecondsToFinish;
			}

			if (needToSort)
				Orders.InsertionSort();
		}

		/// <summary>
		/// Price in bucks of the next slot. Example: 1 or 2 slots cost 15; 4 slots cost 3 × 15 =
		/// 45.
		/// </summary>
		public int GetOrderUnlockCost()
		{
			var n = Mathf.Max(1, orderSlotsAvailable - 1);
			return n * 15;
		}

		public void SelectFruitTreeByIndex(int index)
		{
			presenter.SelectFruitTreeByIndex(index);
		}

		public void ShowMakeJuiceUI()
		{
			presenter.ShowMakeJuiceUI();
		}

		/// <summary>
		/// A null save is reported as failure; OnLoaded then replaces it with a fresh model.
		/// </summary>
		bool IPersistent<JuiceBarSaveModel>.Deserialize(JuiceBarSaveModel obj)
		{
			data = obj;
			return data != null;
		}

		JuiceBarSaveModel IPersistent<JuiceBarSaveModel>.Serialize()
		{
			return data;
		}

		void IPersistent.OnPreLoad()
		{
		}

		void IPersistent.InitDefaultData()
		{
			data = new JuiceBarSaveModel();
		}
		
		/// <summary>
		/// Null parts of the save are replaced before use. Each saved order gets one injected logic
		/// wrapper, and the wrappers are sorted. Trees are built only on a successful load;
		/// OnLoadSkipped covers the other path.
		/// </summary>
		void IPersistent.OnLoaded(bool success)
		{
			if (data == null)
				data = new JuiceBarSaveModel();

			if (data.fruitTrees == null)
				data.fruitTrees = new Dictionary<string, FruitTree>(8);

			if (data.orders == null)
				data.orders = new List<JuiceOrder>(16);

			foreach(var item in data.orders)
			{
				var logicOrder = new JuiceOrderLogic(item);
				Binder.injector.Inject(logicOrder, false);
				Orders.Add(logicOrder);
			}
			
			if (Orders.Count > 0)
				Orders.InsertionSort();

			if (success)
				PrepareTreesData();
		}

		/// <summary>
		/// Offline time is applied to every order timer (orders without a timer are skipped) and to
		/// every tree.
		/// </summary>
		void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			foreach (var order in Orders)
				order.Time?.FastForward((float)timePassedSinceSave.TotalSeconds);

			UpdateTreesTimersAfterLoad(timePassedSinceSave);
		}

		/// <summary>
		/// Without a load, trees still need their logic objects, built from default or existing
		/// data.
		/// </summary>
		void IPersistent.OnLoadSkipped()
		{
			if (data == null)
				data = new JuiceBarSaveModel();

			PrepareTreesData();
		}

		/// <summary>
		/// The event's enum name is compared with the resolved room name. Unlocking the bar unlocks
		/// or refreshes trees, logs the unlock level and starts the regrow loop.
		/// </summary>
		void OnRoomUnlockComplete(RoomType roomName)
		{
			if (roomName.ToString() == this.roomName)
			{
				foreach (var tree in FruitTrees.Values)
					tree.AutoUnlockOrUpdate();

				Analytics.GameEvent("Unlock Bar", new GameEventParam[]
				{
					new GameEventParam("Level", PlayerProfile.level)
				});
				
				Coroutiner.StartCoroutine(RegenFruitsJob());
			}
		}

		/// <summary>
		/// Passes each tree's state to the presenter. A tree can be unlocked when it is still
		/// locked, the feature is usable and the player has reached its unlock level. Juicers
		/// already working out on their quest's exercise restart their consume effect, and the
		/// regrow loop starts only if the bar is usable.
		/// </summary>
		public override void OnGameStarted(bool isInitialSave)
		{
			var isFeatureAvailable = CanUseMyFeature.CanUse;
			foreach (var tree in FruitTrees.Values)
			{
				var def = tree.Definition;
				presenter.InitTree(def.name, tree.Unlocked, !tree.Unlocked && isFeatureAvailable &&
							  !(def.unlockLevel > PlayerProfile.level), def.unlockLevel, def.Cost, tree.NumFruits,
					def.maxFruits, def.regenTime, TimeSpan.FromSeconds(tree.RegenNextTimeLeft));
			}

			var persons = PersonManager.persons;
			foreach (var person in persons.Values)
			{
				if (person is PersonJuicer && person.state == Data.Person.PersonState.Workout)
				{
					var juicer = person as PersonJuicer;

					var juiceQuest = juicer.juiceQuest;
					if (juiceQuest != null && person.workoutExercise.id == juiceQuest.ExerciseId)
						StartJuiceConsume(juicer);
				}
			}

			if (isFeatureAvailable)
				Coroutiner.StartCoroutine(RegenFruitsJob());
		}

		/// <summary>
		/// A level-up may reach a tree's unlock level, so trees are rechecked while the feature is
		/// usable.
		/// </summary>
		private void OnLevelUpEvent(int level)
		{
			if (CanUseMyFeature.CanUse)
			{
				foreach (var tree in FruitTrees.Values)
					tree.AutoUnlockOrUpdate();
			}
		}

		private void OnCharacterTransferEvent(Person person, RoomType roomName)
		{
			if (person is PersonJuicer && roomName.ToString() == this.roomName)
				OnJuicerTransfer?.Invoke(person.id);
		}

		/// <summary>
		/// Switching to the quest's exercise starts juice consumption. Switching to its completion
		/// exercise ends it, but only if the juicer has equipment.
		/// </summary>
		private void OnCharacterSwitchExerciseEvent(Person person, Exercise exercise, float speed)
		{
			if (person is PersonJuicer)
			{
				var juicer = person as PersonJuicer;
				var juiceQuest = juicer.juiceQuest;
				if (juiceQuest != null)
				{
					var itemId = person.workoutExercise.id;
					if (juiceQuest.ExerciseId == itemId)
						StartJuiceConsume(juicer);
					else if (juiceQuest.ExerciseCompleteId == itemId)
					{
						var equipment = person.workoutEquipment;
						if (equipment != null)
							EndJuiceConsume(juicer, equipment);
					}
				}
			}
		}

		/// <summary>
		/// Every tree definition gets a saved entry, created empty if missing, and one injected
		/// logic object subscribed for updates. FruitTrees.Add throws on a repeated name, so this
		/// runs once per load.
		/// </summary>
		void PrepareTreesData()
		{
			if (data.fruitTrees == null)
				data.fruitTrees = new Dictionary<string, FruitTree>(16);

			foreach (var def in DataTables.instance.fruitTrees)
			{
				if (!data.fruitTrees.TryGetValue(def.name, out var fruitTree))
				{
					fruitTree = new FruitTree();
					data.fruitTrees.Add(def.name, fruitTree);
				}
				
				var fruitTreeLogic = new FruitTreeLogic(fruitTree, def);
				Binder.injector.Inject(fruitTreeLogic, false);
				fruitTreeLogic.OnFruitTreeUpdated += OnFruitTreeUpdated;
				FruitTrees.Add(def.name, fruitTreeLogic);
			}
		}

		void UpdateTreesTimersAfterLoad(TimeSpan timePassedSinceSave)
		{
			foreach (var tree in FruitTrees.Values)
				tree.UpdateTimerAfterLoad(timePassedSinceSave);
		}

		/// <summary>
		/// The first yield waits one frame. After that the loop never ends and ticks every tree
		/// each frame, asking for a save on any frame a tree reports a change.
		/// </summary>
		IEnumerator RegenFruitsJob()
		{
			yield return null;
			while (true)
			{
				foreach (var tree in FruitTrees.Values)
				{
					if (tree.UpdateTimerAndFruits())
						ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
				}
				yield return null;
			}
		}

		/// <summary>
		/// The index refers to the definitions table. An index past its end logs an error and
		/// returns false.
		/// </summary>
		public bool IsTreeAvailable(int idx)
		{
			var defs = DataTables.instance.fruitTrees;
			if (idx < defs.Length)
			{
				var def = defs[idx];
				return FruitTrees.TryGetValue(def.name, out var tree) && tree.Unlocked;
			}
			
			Debug.LogError("IsTreeAvailable : wrong idx");
			return false;
		}

		/// <summary>
		/// Sends the tree's current state to the presenter, with the same can-unlock rule as
		/// OnGameStarted.
		/// </summary>
		void OnFruitTreeUpdated(FruitTreeLogic fruitTreeLogic)
		{
			var def = fruitTreeLogic.Definition;

			presenter.UpdateFruitTree(def.name, fruitTreeLogic.Unlocked, !fruitTreeLogic.Unlocked && CanUseMyFeature.CanUse &&
					!(def.unlockLevel >
					  PlayerProfile.level), fruitTreeLogic.NumFruits, def.regenTime, TimeSpan.FromSeconds(fruitTreeLogic.RegenNextTimeLeft));
		}

		void StartJuiceConsume(PersonJuicer juicer)
		{
			var juiceQuest = juicer.juiceQuest;
			// The consume effect shows the juice of the quest's first objective.
			if (juiceQuest?.Objectives != null && juiceQuest.ObjectivesCount > 0)
				OnJuiceConsumeStarted?.Invoke(juicer.id, juicer.workoutEquipmentId, juiceQuest.Objectives[0].Juice);
		}

		void EndJuiceConsume(PersonJuicer juicer, Equipment equipment)
		{
			var juiceQuest = juicer.juiceQuest;
			if (juiceQuest?.Objectives != null && juiceQuest.Objectives.Count > 0)
				OnJuiceConsumeEnded?.Invoke(juicer.id, equipment.id);
		}

		void AddToOrders(JuiceRecipesTableData recipe)
		{
			Analytics.GameEvent("Make Juice", new GameEventParam[]
			{
				new GameEventParam("Level", PlayerProfile.level),
				new GameEventParam("Juice Name", recipe.loc_id)
			});

			// The new order runs for its own make time plus the longest time already queued, so
			// orders finish one after another. Example: make time 60s with the longest order at
			// 40s gives 100s.
			var lastTimeSpan = Orders.Count <= 0 ? TimeSpan.Zero : Orders.Max(s => s.Time).TimeSpan;

			var newOrder = new JuiceOrder(recipe.id, recipe.make_time + lastTimeSpan);

			// The raw order goes into the save list and its wrapper into Orders; the list is
			// sorted afterwards.
			data.orders.Add(newOrder);
			
			var juiceOrder = new JuiceOrderLogic(newOrder);
			Binder.injector.Inject(juiceOrder, false);
			Orders.Add(juiceOrder);
			Orders.Sort();
			
			onJuiceAddInOrder?.Invoke();
		}

		private List<StorableType> GetAvailableJuices()
		{
			// During the juice bar tutorial only Apple is offered.
			if (LogicTutorial.IsTutorialRunning<JuiceBarTutorialSequence>())
			{
				var list = new List<StorableType>();
				list.Add(Storable.OfType<Apple>());
				return list;
			}

			var juices = juiceRecipes.Where(item => item.level <= PlayerProfile.level).Select(item => item.id).ToList();
			return juices;
		}

		/// <summary>
		/// Ingredient types across all recipes at or below the player level, with repeats removed
		/// through the set.
		/// </summary>
		private List<StorableType> GetAvailableFruits()
		{
			var fruits = new HashSet<StorableType>();
			var recipes = juiceRecipes.Where(item => item.level <= PlayerProfile.level);
			foreach (var recipe in recipes)
			{
				foreach (var f in recipe.ingredients)
				{
					var id = f.Key;
					fruits.Add(id);
				}
			}
			return fruits.ToList();
		}
	}
}
