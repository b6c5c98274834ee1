/*
 * Timeline boundaries for the event, read from JSON. XmasTimeline compares the current time
 * against all three.
 */
using System;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Addons.Xmas
{
    [JsonObject]
    public class XmasTimelineConfig
    {
        [JsonProperty("startOfEvent")]
        public DateTime StartOfChristmasEvent { get; set; }

        [JsonProperty("softEndOfEvent")]
        public DateTime SoftEndOfEvent { get; set; }

        [JsonProperty("hardEndOfEvent")]
        public DateTime HardEndOfEvent { get; set; }
    }
}
