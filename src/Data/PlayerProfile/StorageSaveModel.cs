/*
 * Holds the storage state saved as the "Storage" save component: the capacity tier index and the
 * count for each resource type, plus a Resource value pairing a type with an amount.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.PlayerProfile
{
    public struct Resource : IResource, IHasAmount
    {
        public Resource(StorableType type, int amount)
        {
            Type = type;
            Amount = amount;
        }
        public StorableType Type { get; private set; }
        public int Amount { get; private set; }
    }
    
    [SaveComponent("Storage")]
    public class StorageSaveModel : IComponentSave
    {
        /// <summary>
        /// Index into the capacity table; StorageData resets a negative value to 0 when it reads
        /// capacity or cost.
        /// </summary>
        [JsonProperty]
        public int                          capacityIdx = 0;
        
        [JsonProperty]
        public Dictionary<StorableType, int> resources = new Dictionary<StorableType, int>();

    }
}
