/*
 * Persisted shop state, stored under the "Shopping" save component. It holds purchased wall and
 * floor ids, unseen new-item markers, and sport-resource timers keyed by string id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.Logic.Shop.Facade
{
    [SaveComponent("Shopping")]
    public class ShopSaveModel : IComponentSave
    {
        /// <summary>
        /// Collections start empty, so a freshly created model is usable without a load.
        /// </summary>
        [JsonProperty("purchasedWalls")]
        public List<int> PurchasedWalls { get; set; } = new List<int>();

        [JsonProperty("purchasedFloors")]
        public List<int> PurchasedFloors { get; set; } = new List<int>();

        [JsonProperty("newItems")]
        public List<NewItemType> NewItems { get; set; } = new List<NewItemType>();

        /// <summary>
        /// Stored under the JSON key "sportResTimers" rather than the property name.
        /// </summary>
        [JsonProperty("sportResTimers")]
        public Dictionary<string, TimerFloat> Timers { get; set; } = new Dictionary<string, TimerFloat>();
    }
}
