/*
 * Keeps the player's resource counts against a capacity limit and prices shortfalls in FitBucks.
 * Storage reads every figure from a StorageData object, which InitDefaultData or Deserialize must
 * create before any property or method is used. Successful resource changes follow one order:
 * change data, dispatch SaveRequested for this frame, report analytics, then broadcast the static
 * StorageUpdatedEvent and the StorageUpdated signal. Balance data in DataTables decides which
 * kinds may be added, and a running tutorial lifts the capacity checks. StorageStub is an inert
 * IStorage that refuses every change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Currencies;

namespace GalraLio.MyGym.Logic.Storables
{
    public class Storage : LogicComponent, IStorage, IPersistent<StorageSaveModel>
    {
        [Inject]
        public LogicTutorial LogicTutorial { get; set; }
        
        [Inject]
        public IWallet Wallet { get; set; }
        
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        [Inject]
        public StorageUpdatedSignal StorageUpdated { get; set; }

        private StorageData data;

        public Priority LoadPriority { get { return Priority.Simple; } }

        /// <summary>
        /// IsFull also holds when a forced or tutorial add pushed CountTotal above Capacity;
        /// CapacityAvailable then clamps to 0, so capacity 50 with 55 stored gives 0, not -5.
        /// </summary>
        public bool IsFull { get { return Capacity <= CountTotal; } }
        public int Capacity { get { return data.capacity; } }
        public int CapacityAvailable { get { return Math.Max(Capacity - CountTotal, 0); } }
        public int CountTotal { get { return data.countTotal; } }
        public float CapacityRatio { get { return data.capacityRatio; } }
        
        public bool CanUpgrade { get { return data.canUpdgrade; } }
        public int CapacityNext { get { return data.capacityNext; } }
        public Cost CapacityUpgradeCost { get { return data.capacityUpgradeCost; } }

        /// <summary>
        /// Returns the live dictionary from data, so a caller that edits it bypasses saving, events
        /// and capacity checks.
        /// </summary>
        public Dictionary<StorableType, int> Storables { get { return data.resources; } }

        public bool CanAcceptResourcesCompletely(Dictionary<StorableType, int> requiredResources)
        {
            // An empty request is accepted before the tutorial check, and during a tutorial any
            // request is accepted without consulting balance data or capacity.
            if (!requiredResources.Any()) return true; //nothing required
            var requiredResourcesCount = 0;
            if (LogicTutorial.IsAnyTutorialRunning)
                return true;

            foreach (var requiredResource in requiredResources)
            {
                StorageBalance.ResourceBalance resourceBalance;
                // A kind missing from the storage balance table makes the whole request fail, even
                // if it would fit.
                if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(requiredResource.Key, out resourceBalance))
                {
                    Debug.LogWarningFormat(
                        "Cannot accept resource to storage: {0}, balance data inavailable or resource is disabled.",
                        requiredResource.Key);
                    return false;
                }

                requiredResourcesCount += requiredResource.Value;
            }

            // Not clamped: after overfilling this is negative and every nonempty request fails.
            // Example: capacity 100, 90 stored, request {A:4, B:7} sums to 11 > 10, so false.
            var availableCapacity = Capacity - CountTotal;
            return requiredResourcesCount <= availableCapacity;
        }

        public int GetResourcesCount(StorableType type)
        {
            return data.GetResourcesCount(type);
        }

        /// <summary>
        /// Sums, in FitBucks, what the player lacks to pay cost: missing resources, missing
        /// non-coin currencies, missing coins when includeCoins is set, plus the full FitBucks
        /// amount of a bucks-only cost. The result is always a bucks-only Cost.
        /// </summary>
        public Cost GetExtraBucksPrice(ItemPrice cost, Dictionary<StorableType, int> outlackRes = null, bool includeCoins = true)
        {
            var priceInFitBucks = 0;
            foreach (var res in cost.Resources)
            {
                StorableType resId = res.Type;
                var count = res.Amount;
                var resCount = GetResourcesCount(resId);
                var shortage = count - resCount;
                // Example: cost asks for 5 of a kind and storage holds 2, so the shortage is 3; a
                // sport resource entry priced at 4 Bucks adds 12.
                if (shortage > 0)
                {
                    var sportResource = DataTables.instance.sportResources.FirstOrDefault(r => r.Id == resId);
                    if (sportResource != null)
                    {
                        // A sport resource entry adds its Bucks price for each missing unit.
                        priceInFitBucks += sportResource.Bucks * shortage;
                    }
                    else
                    {
                        // Kinds without a sport resource entry are priced per missing unit through
                        // CurrencyExchange instead.
                        priceInFitBucks += CurrencyExchange.PriceInFitbucks(resId) * shortage;
                    }
                    
                    if (outlackRes != null)
                    {
                        // Dictionary.Add throws ArgumentException if outlackRes already holds this
                        // type, or if cost lists the type twice, so pass an empty dictionary.
                        outlackRes.Add(res.Type, shortage);
                    }
                }
            }

            foreach (ICurrency currency in cost.Currencies.Where(currency => currency.Type != CurrencyType.Coins))
            {
                if (currency.Amount > Wallet.GetAmountOf(currency.Type))
                {
                    var delta = currency.Amount - Wallet.GetAmountOf(currency.Type);
                    // Rounds up per currency, so a delta of 3 at rate 0.5 costs 2 FitBucks, not
                    // 1.5.
                    priceInFitBucks += Mathf.CeilToInt(currency.BucksExchangeRate * delta);
                }
            }

            var coins = cost.Coins();
            if (coins != null)
            {
                // Coins are handled apart from other currencies so callers can leave them out with
                // includeCoins false.
                if (includeCoins && coins.Amount > Wallet.GetAmountOf(CurrencyType.Coins))
                {
                    var delta = coins.Amount - Wallet.GetAmountOf(CurrencyType.Coins);
                    priceInFitBucks += CurrencyExchange.CoinsToFitBucks(delta);
                }
            }

            if (cost.IsBucksOnly())
            {
                // Adds the whole FitBucks amount of the cost, not a shortfall against the wallet.
                priceInFitBucks += cost.FitBucks().Amount;
            }
            
            return new Cost(Cost.CostType.BucksOnly, priceInFitBucks, 0);
        }

        public bool SpendResource(StorableType id, MoneyInfo info, int count = 1, bool force = false, bool buyWithConvertion = false)
        {
            string analEvent = "GameRes";
            string ss = "GameRes";

            // An absent kind fails even with force; here analytics is reported only when
            // buyWithConvertion is set.
            if (!data.resources.ContainsKey(id))
            {
                if (buyWithConvertion)
                {
                    Analytics.SpendMoneyEvent(ss, count, info);
                }
                return false;
            }

            var haveResCount = data.resources[id];
            var needResCount = count;

            if (haveResCount < needResCount && !force)
            {
                return false;
            }

            // Force can drive the count to zero or below; any non-positive result removes the key,
            // so holding 2 and spending 5 leaves no entry rather than -3.
            data.resources[id] = haveResCount - needResCount;
            if (data.resources[id] <= 0)
            {
                data.resources.Remove(id);
            }
            var analEventReal = buyWithConvertion ? ss : analEvent;
            // Saving, analytics and both update notifications happen only after the change
            // succeeded, in this order.
            SaveRequested.Dispatch(SaveType.OnThisFrame);
            Analytics.SpendMoneyEvent(analEventReal, count, info);
            
            StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(CountTotal, Capacity, CapacityRatio);
            StorageUpdated.Dispatch();
            return true;
        }

        public bool AddResource(StorableType id, int value, bool force, MoneyInfo info)
        {
            // Zero or negative amounts are reported as success without touching data, saving or
            // events.
            if (value <= 0) return true;

            bool isTutorial = LogicTutorial.IsAnyTutorialRunning;

            StorageBalance.ResourceBalance resourceBalance;
            // Adding requires the kind to be in the storage balance table, and its category is
            // also used for analytics below.
            if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(id, out resourceBalance))
            {
                Debug.LogErrorFormat("Trying to add wrong resource to storage: {0}, balance data inavailable or resource is disabled.",
                    id);
                return false;
            }

            // Forced and tutorial adds ignore capacity and can overfill.
            if (force || isTutorial)
            {
                data.Add(id, value);
            }
            else
            {
                if (IsFull)
                {
                    return false;
                }
                
                var availableCapacity = Capacity - CountTotal;
                if (value <= availableCapacity)
                {
                    data.Add(id, value);
                }
                else
                {
                    // A partial fill still returns true. Example: capacity 100, 95 stored, adding
                    // 10 stores 5, and analytics below still reports 10.
                    data.Add(id, Mathf.FloorToInt(availableCapacity));
                    Debug.LogWarning("Added resource partially");
                }
            }

            SaveRequested.Dispatch(SaveType.OnThisFrame);
            Analytics.AddMoneyEvent(resourceBalance.category, value, info, false);
            float ratio = CapacityRatio;
            StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(CountTotal, Capacity, ratio);
            StorageUpdated.Dispatch();
            return true;
        }

        public bool BuyNextUpgrade()
        {
            // Spends the upgrade cost through the player profile first; nothing changes if that
            // spend fails.
            if (PlayerProfile.SpendMoney(CapacityUpgradeCost.ToItemPrice(), new MoneyInfo("Storage", "Storage"), true))
            {
                IncreaseCapacity();
                StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Send(CountTotal, Capacity, CapacityRatio);
                StorageUpdated.Dispatch();
            
                // Expand level is read after the increment, so it reports the new capacityIdx.
                var paramsEvent = new []
                {
                    new GameEventParam("Level", PlayerProfile.level),
                    new GameEventParam("Expand level", data.capacityIdx),
                };
               
                Analytics.GameEvent("Storage Expand", paramsEvent);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lists only kinds held below the required amount, with how many are missing. Example:
        /// required {A:5, B:2}, held {A:3, B:4} gives {A:2}; an unheld kind gives its full
        /// requirement.
        /// </summary>
        public Dictionary<StorableType, int> GetResourcesShortage(Dictionary<StorableType, int> requiredResources)
        {
            return requiredResources
                .Where(requiredResource => !data.resources.ContainsKey(requiredResource.Key) || data.resources[requiredResource.Key] < requiredResource.Value)
                .Select(requiredResource =>
                {
                    return new KeyValuePair<StorableType, int>(requiredResource.Key, !data.resources.ContainsKey(requiredResource.Key) ? requiredResource.Value : (requiredResource.Value - data.resources[requiredResource.Key]));
                })
                .ToDictionary(pair => pair.Key, pair => pair.Value);
        }
        
        /// <summary>
        /// Returns false on the first kind whose required amount exceeds GetResourcesCount; an
        /// empty request returns true.
        /// </summary>
        public bool CanSpendResources(Dictionary<StorableType, int> resources)
        {
            foreach (var resource in resources)
            {
                var count = GetResourcesCount(resource.Key);
                if (resource.Value > count)
                {
                    return false;
                }
            }
            return true;
        }

        private void IncreaseCapacity()
        {
            // Raises capacityIdx by one only while CanUpgrade holds; otherwise data is left
            // unchanged and an error is logged.
            if (CanUpgrade)
            {
                data.capacityIdx += 1;
            }
            else
            {
                Debug.LogError("Can't upgrade storage");
            }
        }

        #region LOAD & SAVE
        public void OnPreLoad()
        {
            // unused
        }

        public void OnLoaded(bool success)
        {
            // unused
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
            // unused
        }

        public void OnLoadSkipped()
        {
            // unused
        }
        
        /// <summary>
        /// Gives a new player an empty StorageData; this or Deserialize must run before the
        /// properties are read, since they all dereference data.
        /// </summary>
        public void InitDefaultData()
        {
            data = new StorageData();
        }

        public StorageSaveModel Serialize()
        {
            return data.Serialize();
        }

        public bool Deserialize(StorageSaveModel save)
        {
            // Replaces data wholesale from the save and always reports success.
            data = new StorageData(save);
            return true;
        }
        #endregion
    }

    public class StorageStub : IStorage
    {
        /// <summary>
        /// All state properties are getter-only auto-properties that nothing assigns, so they stay
        /// at false, 0 or null.
        /// </summary>
        public bool IsFull { get; }
        public int Capacity { get; }
        public int CapacityNext { get; }
        public bool CanUpgrade { get; }
        public int CapacityAvailable { get; }
        public int CountTotal { get; }
        public float CapacityRatio { get; }
        public Cost CapacityUpgradeCost { get; }
        /// <summary>
        /// Builds a new empty dictionary on each call, so anything added to it is lost.
        /// </summary>
        public Dictionary<StorableType, int> Storables { get { return new Dictionary<StorableType, int>(); } }

        public bool BuyNextUpgrade() { return false; }

        public bool CanAcceptResourcesCompletely(Dictionary<StorableType, int> requiredResources) { return false; }

        public int GetResourcesCount(StorableType type) { return 0; }

        public Cost GetExtraBucksPrice(ItemPrice cost, Dictionary<StorableType, int> outlackRes = null, bool includeCoins = true)
        {
            // Always returns a bucks-only price of 10000, whatever cost is passed.
            return new Cost(Cost.CostType.BucksOnly, 10000, 0);
        }

        public bool SpendResource(StorableType id, MoneyInfo info, int count = 1, bool force = false, bool buyWithConvertion = false) { return false; }
        
        public bool AddResource(StorableType id, int value, bool force, MoneyInfo info) { return false; }
        
        public Dictionary<StorableType, int> GetResourcesShortage(Dictionary<StorableType, int> requiredResources) { return new Dictionary<StorableType, int>(); }

        public bool CanSpendResources(Dictionary<StorableType, int> resources) { return false; }
    }
}
