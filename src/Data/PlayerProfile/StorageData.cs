/*
 * Wraps a StorageSaveModel and exposes its resource counts and capacity tier index, adding values
 * derived from the global DataTables: current, previous and next capacity from the storageCapacity
 * table, fill ratio, ratio strings and the next upgrade cost. Add and Remove accept only resource
 * types present in the balance data's Storage.Resources map, and unknown types are logged and
 * ignored. Both constructors keep one model object for the wrapper's lifetime, and Serialize
 * returns that same reference, so every change made here lands in what gets saved.
 * CheckDataIntegrity drops stored entries whose type has left the balance map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.PlayerProfile
{
    [JsonObject(MemberSerialization.OptIn)]
    public class StorageData
    {
        /// <summary>
        /// Holds all mutable state; every property below reads or writes through this object, so
        /// the wrapper keeps nothing of its own.
        /// </summary>
        private StorageSaveModel saveModel;

        #region constructors

        public StorageData(StorageSaveModel saveModel)
        {            
            this.saveModel = saveModel;
        }

        public StorageData()
        {
            this.saveModel = new StorageSaveModel();
        }

        #endregion

        #region Public API

        /// <summary>
        /// Returns the model's own dictionary, so a caller that changes it changes the saved data
        /// directly.
        /// </summary>
        public Dictionary<StorableType, int> resources
        {
            get { return saveModel.resources; } 
        }
        
        public int capacityIdx
        {
            get { return saveModel.capacityIdx; }
            set { saveModel.capacityIdx = value; }
        }

        /// <summary>
        /// Counts only types still present in the balance map, so an entry for a removed type stays
        /// in resources but adds nothing here.
        /// </summary>
        public int countTotal
        {
            get { return GetCountTotal(); }
        }

        public int capacity
        {
            get { return GetCapacity(); }
        }

        public int capacityOld
        {
            get { return GetCapacityOld(); }
        }

        public int capacityNext
        {
            get { return GetCapacityNext(); }
        }

        /// <summary>
        /// capacityNext is 0 at the last tier, so at the top this reads like "40/0".
        /// </summary>
        public string capacityNextRatioStr
        {
            get { return this.countTotal.ToString() + "/" + this.capacityNext.ToString();}
        }

        public string capacityRatioStr
        {
            get { return this.countTotal.ToString() + "/" + this.capacity.ToString(); }
        }

        public float capacityRatio
        {
            get { return GetCapacityRatio(); }
        }

        public Cost capacityUpgradeCost
        {
            get { return GetCapacityUpgradeCost(); }
        }

        public bool canUpdgrade
        {
            get { return IsUpgradable(); }
        }

        public StorageSaveModel Serialize()
        {
            return saveModel;
        }

        /// <summary>
        /// Adds to the existing count (5 plus 3 gives 8) or creates the entry; zero logs a warning
        /// and negative logs an error, both leaving the data unchanged. Capacity is not checked
        /// here.
        /// </summary>
        public void Add(StorableType id, int value)
        {
            BalanceData.StorageBalance.ResourceBalance balance;
            if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(id, out balance))
            {
                UnityEngine.Debug.LogError("trying to add wrong resource to storage " + id);
                return;
            }

            if (value > 0f)
            {
                if (resources.ContainsKey(id))
                    resources[id] += value;
                else
                    resources.Add(id, value);
            }
            else if (value == 0)
            {
                UnityEngine.Debug.LogWarning("StorageData : adding zero value");
            }
            else if (value < 0)
            {
                UnityEngine.Debug.LogError("StorageData : can't add negative value");
            }
        }

        /// <summary>
        /// Subtracts but floors at zero: removing 7 from 5 stores 0 and keeps the entry. A type
        /// with no entry is left alone without any log.
        /// </summary>
        public void Remove(StorableType id, int value)
        {
            BalanceData.StorageBalance.ResourceBalance balance;
            if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(id, out balance))
            {
                UnityEngine.Debug.LogError("trying to remove wrong resource to storage " + id);
                return;
            }
            if (value > 0f)
            {
                if (resources.ContainsKey(id))
                    resources[id] = value > resources[id] ? 0 : resources[id] - value;

            }
            else if (value == 0)
            {
                UnityEngine.Debug.LogWarning("StorageData : removing zero value");
            }
            else if (value < 0)
            {
                UnityEngine.Debug.LogError("StorageData : can't remove negative value");
            }
        }

        /// <summary>
        /// TryGetValue sets count to 0 when the type has no entry, so a missing type reads as 0.
        /// </summary>
        public int GetResourcesCount(StorableType type)
        {
            int count = 0;
            resources.TryGetValue(type, out count);
            return count;
        }
        #endregion

        #region Private methods

        private int GetCountTotal()
        {
            int count = 0;
            foreach (KeyValuePair<StorableType, int> resource in resources)
            {                
                BalanceData.StorageBalance.ResourceBalance balance;
                if (DataTables.instance.balanceData.Storage.Resources.TryGetValue(resource.Key, out balance))
                    count += resource.Value;
            }
            return count;
        }

        /// <summary>
        /// A negative index is logged and reset to 0, writing to the model, so this getter can
        /// change saved state. An index past the end returns the last tier: with 3 tiers and index
        /// 5, it returns tier 2's capacity.
        /// </summary>
        private int GetCapacity()
        {
            StorageCapacity[] capacity = DataTables.instance.storageCapacity;
            if (capacityIdx < 0)
            {
                UnityEngine.Debug.LogError("storage capacityIdx < 0");
                capacityIdx = 0;
            }
            if (capacityIdx >= capacity.Length)
            {
                return capacity[capacity.Length - 1].capacity;
            }
            return capacity[capacityIdx].capacity;
        }

        /// <summary>
        /// At index 0 there is no previous tier, so it returns 0; otherwise it returns the tier
        /// just below the current one.
        /// </summary>
        private int GetCapacityOld()
        {
            StorageCapacity[] capacity = DataTables.instance.storageCapacity;
            if (capacityIdx == 0)
            {
                return 0; 
            }
            return capacity[capacityIdx - 1].capacity;            
        }

        /// <summary>
        /// Returns 0 when there is no next tier: with 3 tiers and index 2, the check 3 &lt; 3 fails
        /// and the result is 0.
        /// </summary>
        private int GetCapacityNext()
        {
            StorageCapacity[] capacity = DataTables.instance.storageCapacity;
            if (capacityIdx + 1 < capacity.Length)
                return capacity[capacityIdx + 1].capacity;
            return 0;
        }

        /// <summary>
        /// Returns null at the last tier, so callers must check for null; otherwise it builds the
        /// cost from the next tier's row, after the same negative-index reset as GetCapacity.
        /// </summary>
        private Cost GetCapacityUpgradeCost()
        {
            StorageCapacity[] capacity = DataTables.instance.storageCapacity;
            if (capacityIdx < 0)
            {
                UnityEngine.Debug.LogError("storage capacityIdx < 0");
                capacityIdx = 0;
            }
            int nextCapacityIdx = capacityIdx + 1;
            if (nextCapacityIdx >= capacity.Length)
            {
                return null;
            }
            return CreateCost(capacity[nextCapacityIdx]);
        }

        /// <summary>
        /// True exactly when a next tier exists, matching the non-null case of
        /// GetCapacityUpgradeCost when the index is not negative.
        /// </summary>
        private bool IsUpgradable()
        {
            return capacityIdx + 1 < DataTables.instance.storageCapacity.Length;
        }

        /// <summary>
        /// Maps the four resource columns of a tier row to four fixed storable types; columns of 0
        /// or less are skipped, so the cost lists only the resources actually needed.
        /// </summary>
        private Cost CreateCost(StorageCapacity item)
        {
            Cost cost = new Cost();
            cost.type = Cost.CostType.ResourcesOnly;
            if (item.resource_1 > 0)
                cost.resources.Add(Storable.OfType<Saw>(), item.resource_1);
            if (item.resource_2 > 0)
                cost.resources.Add(Storable.OfType<ProductionHelmet>(), item.resource_2);
            if (item.resource_3 > 0)
                cost.resources.Add(Storable.OfType<Ink>(), item.resource_3);
            if (item.resource_4 > 0)
                cost.resources.Add(Storable.OfType<Hammer>(), item.resource_4);
            return cost;
        }


        /// <summary>
        /// Zero capacity returns 1, so the storage shows as full. Otherwise the ratio is clamped to
        /// 0..1: 30 of 40 gives 0.75, while 50 of 40 logs a warning and gives 1.
        /// </summary>
        private float GetCapacityRatio()
        {
            float ratio;
            if (capacity == 0)
            {
                UnityEngine.Debug.LogError("Storage capacity can't be zero");
                return 1;
            }
            ratio = (float)countTotal / (float)capacity;
            if (ratio < 0)
            {
                UnityEngine.Debug.LogError("Storage capacity ratio can't be negative");
                return 0;
            }
            if (ratio > 1)
            {
                UnityEngine.Debug.LogWarning("Storage capacity ratio > 1");
                return 1;
            }
            return ratio;
        } 
        #endregion

        #region TempMethods

        public void CheckDataIntegrity()
        {
            // Enumerates a ToList copy because removing from a Dictionary while enumerating it
            // throws.
            foreach (KeyValuePair<StorableType, int> resourcePair in this.resources.ToList())
            {
                BalanceData.StorageBalance.ResourceBalance balance;
                if (!DataTables.instance.balanceData.Storage.Resources.TryGetValue(resourcePair.Key, out balance))
                {
                    UnityEngine.Debug.LogWarningFormat("CheckDataIntegrity: Removing disabled resource '{0}' from resources list.", resourcePair.Key);
                    this.resources.Remove(resourcePair.Key);
                }
            }

        }

        #endregion
    }
}
