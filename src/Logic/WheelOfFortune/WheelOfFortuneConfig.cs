/*
 * JSON shape of the wheel config: a list of items, each giving a type, a base value with a
 * per-level coefficient, a dispersion percentage and a weight.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Logic.WheelOfFortune {
    public class WheelOfFortuneConfig
    {
        [JsonProperty("items")]
        public List<WheelItemConfig> Items { get; private set; } = new List<WheelItemConfig>();
    }

    public class WheelItemConfig
    {
        [JsonProperty("type")]
        public WheelItemType Type { get; private set; }

        [JsonProperty("subtype")]
        public string Subtype { get; private set; }

        [JsonProperty("value")]
        public int Value { get; private set; }

        [JsonProperty("level_coefficient")]
        public float LevelCoefficient { get; private set; }

        /// <summary>
        /// This is the total spread in percent, and CalculateAmount divides it by 200, so 20 means
        /// ±10%.
        /// </summary>
        [JsonProperty("dispersion_percents")]
        public int Dispersion { get; private set; }
        
        /// <summary>
        /// Unlike the other fields, Weight has a public setter.
        /// </summary>
        [JsonProperty("weight")]
        public int Weight { get; set; }

    }
}
