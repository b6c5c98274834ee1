/*
 * Keeps the player's resource storage on top of a StorageData record, which holds the counts,
 * capacity tiers and flags. Each resource's capacityCost comes from the balance tables and is
 * charged against the free capacity when resources are added, unless the add is forced, a tutorial
 * is running or the cost is zero. Every successful add or spend requests a save for this frame,
 * reports analytics, and raises both the static StorageUpdatedEvent and the instance
 * onStorageUpdated event. Capacity upgrades spend money through the player profile, advance the
 * capacity index and notify the injected presenter. The constructor subscribes to the static
 * level-up event, so OnDestroy must run to release it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.Logic.PlayerProfile
{
	public class LogicStorage : BaseLogicNested
	{
		/// <summary>
		/// Replaced wholesale by Reinit; every property below reads through it, so they reflect the
		/// new record at once.
		/// </summary>
		private StorageData data;

		[Inject]
		public SaveRequested SaveRequested { get; set; }

		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }

		[Inject]
		public IWallet Wallet { get; set; }

		[Inject]
		public LogicTutorial LogicTutorial { get; set; }

		[Inject]
		public IAnalytics Analytics { get; set; }

		public event StorageUpdated onStorageUpdated;

		public event Action<int> onLevelUp;

		/// <summary>
		/// Only BuyNextUpgrade uses it, so it must be assigned before an upgrade is bought.
		/// </summary>
		public PresentationStorage presenter { private get; set; }

		public int countTotal
		{
			get
			{
				return data.countTotal;
			}
		}

		public int countJuices
		{
			get
			{
				return data.countJuices;
			}
		}

		public int capacity
		{
			get
			{
				return data.capacity;
			}
		}

		public string capacityRatioStr
		{
			get
			{
				return data.capacityRatioStr;
			}
		}

		public string capacityNextRatioStr
		{
			get
			{
				return data.capacityNextRatioStr;
			}
		}

		public float capacityRatio
		{
			get
			{
				return data.capacityRatio;
			}
		}

		public int capacityNext
		{
			get
			{
				return data.capacityNext;
			}
		}

		public IEnumerable<KeyValuePair<ResourceType, int>> resources
		{
			get
			{
				return data.resources;
			}
		}

		public bool isFull
		{
			get
			{
				// Compares with <=, so storage holding more than capacity (reachable through
				// forced or tutorial adds) still counts as full.
				return capacity <= countTotal;
			}
		}

		public int capacityAvailable
		{
			get
			{
				// Clamped at zero because countTotal can exceed capacity after forced or tutorial
				// adds.
				return Math.Max(capacity - countTotal, 0);
			}
		}

		public Cost capacityUpgradeCost
		{
			get
			{
				return data.capacityUpgradeCost;
			}
		}

		public bool canUpgrade
		{
			get
			{
				return data.canUpdgrade;
			}
		}

		public LogicStorage(StorageData data)
		{
			this.data = data;
			// Subscribes a static event from an instance; OnDestroy must be called, or the static
			// event keeps this object alive and still forwards level-ups to it.
			StaticEvent<LevelUpEvent.Delegate, int>.Event += OnLevelUp;
		}

		public void OnDestroy()
		{
			StaticEvent<LevelUpEvent.Delegate, int>.Event -= OnLevelUp;
		}

		public bool IsAvailable()
		{
			// The storage feature unlocks at player level 5 and above.
			return PlayerProfile.level >= 5;
		}

		public void Reinit(StorageData data)
		{
			// Swaps only the data record; listeners are not notified until PostInit or the next
			// change.
			this.data = data;
		}

		/// <summary>
		/// Pushes the current totals to onStorageUpdated listeners so the UI can show them without
		/// waiting for a change.
		/// </summary>
		public void PostInit()
		{
			if (this.onStorageUpdated != null)
			{
				this.onStorageUpdated(countTotal, capacity, capacityRatio, data.haveNewItem);
			}
		}

		/// <summary>
		/// Sums capacityCost times amount over all requested resources and compares the sum with
		/// free space; e.g. {A:3 at cost 2, B:2 at cost 5} needs 16, accepted if capacity minus
		/// countTotal is at least 16. An empty request or a running tutorial is always accepted,
		/// and one unknown or disabled resource rejects the whole request.
		/// </summary>
		public bool CanAcceptResourcesCompletely(Dictionary<ResourceType, int> requiredResources)
		{
			if (!requiredResources.Any())
			{
				return true;
			}
			var num = 0;
			if (LogicTutorial.IsAnyTutorialRunning)
			{
				return true;
			}
			foreach (var keyValuePair in requiredResources)
			{
				StorageBalance.ResourceBalance resourceBalance;
				if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(keyValuePair.Key, out resourceBalance) || resourceBalance.disabled)
				{
					Debug.LogWarningFormat("Cannot accept resource to storage: {0}, balance data inavailable or resource is disabled.", new object[]
					{
						keyValuePair.Key
					});
					return false;
				}
				num += keyValuePair.Value*resourceBalance.capacityCost;
			}
			var num2 = capacity - countTotal;
			return num <= num2;
		}

		/// <summary>
		/// Returns true when nothing was added because value is non-positive, and false only for an
		/// unknown or disabled resource or a full storage. When the amount does not fit it adds as
		/// much as fits instead of failing.
		/// </summary>
		public bool AddResource(ResourceType id, int value, bool force, MoneyInfo info)
		{
			if (value <= 0)
			{
				return true;
			}
			var flag = LogicTutorial.IsAnyTutorialRunning;
			StorageBalance.ResourceBalance resourceBalance;
			if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(id, out resourceBalance) || resourceBalance.disabled)
			{
				Debug.LogErrorFormat("Trying to add wrong resource to storage: {0}, balance data inavailable or resource is disabled.", new object[]
				{
					id
				});
				return false;
			}
			// Forced adds, tutorials and zero-cost resources skip the capacity check and may push
			// countTotal past capacity.
			if (force || flag || resourceBalance.capacityCost == 0)
			{
				data.Add(id, value);
			}
			else
			{
				if (isFull)
				{
					return false;
				}
				var num = capacity - countTotal;
				if (value*resourceBalance.capacityCost <= num)
				{
					data.Add(id, value);
				}
				else
				{
					// Partial fit: with 7 free and capacityCost 3, five units need 15, so
					// FloorToInt(7 * 1/3f) = 2 units are stored.
					data.Add(id, Mathf.FloorToInt(num*(1f/resourceBalance.capacityCost)));
					Debug.LogWarning("Added resource partially");
				}
			}
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			Analytics.AddMoneyEvent(resourceBalance.category, value, info, false);
			// Read once after the add so the static event and the instance event carry the same
			// ratio.
			var capacityRatio = this.capacityRatio;
			StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(countTotal, capacity, capacityRatio);
			if (this.onStorageUpdated != null)
			{
				this.onStorageUpdated(countTotal, capacity, capacityRatio, data.haveNewItem);
			}
			if (id == ResourceType.Platinum)
			{
				OnAddPlatinum(value);
			}
			return true;
		}

		/// <summary>
		/// Returns the number of units actually stored (0 if none), so the caller can keep the
		/// remainder.
		/// </summary>
		public int AddResourcePartially(ResourceType id, int value, MoneyInfo info)
		{
			if (value <= 0)
			{
				return 0;
			}
			var flag = LogicTutorial.IsAnyTutorialRunning;
			StorageBalance.ResourceBalance resourceBalance;
			if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(id, out resourceBalance)
				|| resourceBalance.disabled)
			{
				Debug.LogErrorFormat(
					"Trying to add wrong resource to storage: {0}, balance data inavailable or resource is disabled.", id);
				return 0;
			}
			if (resourceBalance.capacityCost == 0 || flag)
			{
				data.Add(id, value);
			}
			else
			{
				if (isFull)
				{
					return 0;
				}
				var num = capacity - countTotal;
				// Integer division gives whole units that fit: 7 free at cost 3 gives 2, and value
				// is clamped to that.
				var num2 = num/resourceBalance.capacityCost;
				if (num2 > 0)
				{
					value = Math.Min(num2, value);
					data.Add(id, value);
					if (id == ResourceType.Platinum)
					{
						OnAddPlatinum(value);
					}
				}
				else
				{
					return 0;
				}
			}
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			Analytics.AddMoneyEvent(resourceBalance.category, value, info, false);
			var capacityRatio = this.capacityRatio;
			StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(countTotal, capacity, capacityRatio);
			if (this.onStorageUpdated != null)
			{
				this.onStorageUpdated(countTotal, capacity, capacityRatio, data.haveNewItem);
			}
			return value;
		}

		/// <summary>
		/// Checks held counts only, with no capacity involved; an empty dictionary returns true.
		/// </summary>
		public bool CanSpendResources(Dictionary<ResourceType, int> resources)
		{
			foreach (var keyValuePair in resources)
			{
				var resourcesCount = GetResourcesCount(keyValuePair.Key);
				if (keyValuePair.Value > resourcesCount)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Spends entries one by one and stops at the first failure, so resources spent earlier in
		/// the loop stay spent.
		/// </summary>
		public bool SpendResources(Dictionary<ResourceType, int> resources, MoneyInfo info)
		{
			foreach (var keyValuePair in resources)
			{
				var resId = keyValuePair.Key;
				var num = keyValuePair.Value;
				if (!SpendResource(resId, info, num))
				{
					return false;
				}
			}
			if (this.onStorageUpdated != null)
			{
				this.onStorageUpdated(countTotal, capacity, capacityRatio, data.haveNewItem);
			}
			return true;
		}

		/// <summary>
		/// Fails if the resource has no entry, even with force. With force the count may drop below
		/// zero, and the entry is then removed just like one that reaches exactly zero.
		/// </summary>
		public bool SpendResource(ResourceType id, MoneyInfo info, int count = 1, bool force = false,
			bool buyWithConvertion = false)
		{
			var text = id != ResourceType.Platinum ? "GameRes" : "Platinum";
			var text2 = id != ResourceType.Platinum ? "GameRes" : "Platinum";
			if (!data.resources.ContainsKey(id))
			{
				if (buyWithConvertion)
				{
					Analytics.SpendMoneyEvent(text2, count, info);
				}
				return false;
			}
			var num = data.resources[id];
			var num2 = count;
			if (num < num2 && !force)
			{
				return false;
			}
			data.resources[id] = num - num2;
			// Exhausted resources are removed rather than kept at zero, so ContainsKey means a
			// positive stock unless force was used.
			if (data.resources[id] <= 0)
			{
				data.resources.Remove(id);
			}
			var eventId = !buyWithConvertion ? text : text2;
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			Analytics.SpendMoneyEvent(eventId, count, info);
			StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(countTotal, capacity, capacityRatio);
			if (onStorageUpdated != null)
			{
				onStorageUpdated(countTotal, capacity, capacityRatio, data.haveNewItem);
			}
			if (id == ResourceType.Platinum)
			{
				OnSpendPlatinum(count);
			}
			return true;
		}

		/// <summary>
		/// Totals the Bucks needed to cover missing resources, missing coins (when includeCoins is
		/// set) and any Bucks-only price; e.g. needing 10 units while holding 4 adds 6 times the
		/// per-unit Bucks price. outlackRes receives each missing amount through Add, which throws
		/// if the key is already present.
		/// </summary>
		public Cost GetExtraBucksPrice(ItemPrice cost, Dictionary<ResourceType, int> outlackRes = null,
			bool includeCoins = true)
		{
			var num = 0;
			foreach (var resource in cost.Resources)
			{
				var resId = resource.Type;
				var num2 = resource.Amount;
				var resourcesCount = GetResourcesCount(resId);
				var num3 = num2 - resourcesCount;
				if (num3 > 0)
				{
					var sportResourceConfig = DataTables.instance.sportResources.FirstOrDefault(
						r => r.Id == resId);
					if (sportResourceConfig != null)
					{
						// A sport resource config adds its Bucks price for each missing unit num3.
						num += sportResourceConfig.Bucks*num3;
					}
					else
					{
						// Resources without a sport config are priced through the currency
						// exchange rate instead.
						num += CurrencyExchange.RecourcePriceInFitbucks(resId)*num3;
					}
					if (outlackRes != null)
					{
						outlackRes.Add(resource.Type, num3);
					}
				}
			}
			var coins = cost.Coins();
			if (coins != null)
			{
				if (includeCoins && coins.Amount > Wallet.GetAmountOf(CurrencyType.Coins))
				{
					var num4 = coins.Amount - Wallet.GetAmountOf(CurrencyType.Coins);
					num += CurrencyExchange.CoinsToFitBucks(num4);
				}
			}
			if (cost.IsBucksOnly())
			{
				num += cost.FitBucks().Amount;
			}
			return new Cost(Cost.CostType.BucksOnly, num, 0);
		}

		/// <summary>
		/// Lists only resources that fall short, with the missing amount: required 5 while holding
		/// 2 gives 3, and an absent resource gives the full 5.
		/// </summary>
		public Dictionary<ResourceType, int> GetResourcesShortage(Dictionary<ResourceType, int> requiredResources)
		{
			return (from requiredResource in requiredResources
				where !data.resources.ContainsKey(requiredResource.Key) || data.resources[requiredResource.Key] < requiredResource.Value
				select new KeyValuePair<ResourceType, int>(requiredResource.Key,
					!data.resources.ContainsKey(requiredResource.Key)
						? requiredResource.Value
						: requiredResource.Value - data.resources[requiredResource.Key])).ToDictionary(pair => pair.Key, pair => pair.Value);
		}

		public int GetResourcesCount(ResourceType type)
		{
			return data.GetResourcesCount(type);
		}

		public void BuyNextUpgrade()
		{
			// IncreaseCapacity runs before the presenter calls so that they see the new capacity,
			// and capacityOld the previous one.
			if (PlayerProfile.SpendMoney(capacityUpgradeCost.ToItemPrice(),
				new MoneyInfo("Storage", "Storage"), true))
			{
				IncreaseCapacity();
				presenter.OnStorageUpgraded(data.capacityOld, data.capacity);
				presenter.OnStorageUpdated(countTotal, capacity, capacityRatio, data.haveNewItem);
				Analytics.GameEvent("Storage Expand", new GameEventParam("Level", PlayerProfile.level),
					new GameEventParam("Expand level", data.capacityIdx));
			}
		}

		public void OnWinStorageOpen()
		{
			data.haveNewItem = false;
		}

		public void CheckDataIntegrity()
		{
			data.CheckDataIntegrity();
		}

		/// <summary>
		/// Returns -1 until the player has ever held platinum, and the stored count after that;
		/// seeing a positive count also latches wasPlatina.
		/// </summary>
		public int GetPlatinumCount()
		{
			int count = 0;
			data.resources.TryGetValue(ResourceType.Platinum, out count);

			if (count > 0)
				data.wasPlatina = true;

			if (!data.wasPlatina)
				return -1;

			return count;
		}

		private void OnLevelUp(int level)
		{
			if (onLevelUp == null)
			{
				return;
			}
			onLevelUp(level);
		}

		private void IncreaseCapacity()
		{
			if (canUpgrade)
			{
				// The capacity tier is an index into the capacity steps, so capacity and the
				// upgrade cost follow from it.
				data.capacityIdx++;
				return;
			}
			Debug.LogError("Can't upgrade storage");
		}

		private void OnAddPlatinum(int count)
		{
			data.wasPlatina = true;
		}

		private void OnSpendPlatinum(int count)
		{
		}
	}
}
