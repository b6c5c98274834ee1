using GalraLio.MyGym.Core.Social;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Addons.Xmas.Logic
{
    /// <summary>
    /// A Christmas gift: the day's gift of the tree, or one a friend sent (with who sent it). Once
    /// collected it lies under the tree where it landed, shown with its look (ViewId).
    /// </summary>
    public class Gift
    {
        [JsonProperty("daily")]
        public bool IsDailyGift { get; set; }

        [JsonProperty("senderId")]
        public string SenderId { get; set; }

        [JsonProperty("senderName")]
        public string SenderName { get; set; }

        [JsonProperty("network")]
        public SocialNetworkType SocialNetwork { get; set; }

        [JsonProperty("viewId")]
        public int ViewId { get; set; }

        [JsonProperty("position")]
        public float[] PositionValues { get; set; } = new float[3];

        [JsonProperty("rotation")]
        public float[] RotationValues { get; set; } = new float[3];

        [JsonIgnore]
        public Vector3 Position
        {
            get { return new Vector3(PositionValues[0], PositionValues[1], PositionValues[2]); }
            set { PositionValues = new[] {value.x, value.y, value.z}; }
        }

        [JsonIgnore]
        public Vector3 Rotation
        {
            get { return new Vector3(RotationValues[0], RotationValues[1], RotationValues[2]); }
            set { RotationValues = new[] {value.x, value.y, value.z}; }
        }
    }

    /// <summary>Where a collected gift landed under the tree and how it looks.</summary>
    public class GiftPlacingOptions
    {
        public int ViewId { get; set; }
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
    }
}
