using System.Collections.Generic;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Logic.Storables
{
    /// <summary>
    /// The storage of resources: what it holds, its capacity and its upgrades.
    /// </summary>
    public interface IStorage
    {
        bool IsFull { get; }

        int Capacity { get; }

        /// <summary>
        /// Capacity after the next upgrade.
        /// </summary>
        int CapacityNext { get; }

        bool CanUpgrade { get; }

        int CapacityAvailable { get; }

        int CountTotal { get; }

        float CapacityRatio { get; }

        Cost CapacityUpgradeCost { get; }

        Dictionary<StorableType, int> Storables { get; }

        /// <summary>
        /// Pays for the next capacity level and takes it; false when it could not be paid.
        /// </summary>
        bool BuyNextUpgrade();

        bool CanAcceptResourcesCompletely(Dictionary<StorableType, int> requiredResources);

        int GetResourcesCount(StorableType type);

        /// <summary>
        /// The FitBucks that would cover what is missing of the price.
        /// </summary>
        Cost GetExtraBucksPrice(ItemPrice cost, Dictionary<StorableType, int> outlackRes = null, bool includeCoins = true);

        bool SpendResource(StorableType id, MoneyInfo info, int count = 1, bool force = false, bool buyWithConvertion = false);

        bool AddResource(StorableType id, int value, bool force, MoneyInfo info);

        Dictionary<StorableType, int> GetResourcesShortage(Dictionary<StorableType, int> requiredResources);

        bool CanSpendResources(Dictionary<StorableType, int> resources);
    }
}
