using GalraLio.MyGym.Addons.Xmas.Logic;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalraLio.MyGym.Addons.Xmas.Network
{
    /// <summary>
    /// A friend gave the player a Christmas gift. In the player's own gym the gift goes to his
    /// tree and the message is removed from the server.
    /// </summary>
    public class ChristmasGiftMessage : Message
    {
        [JsonProperty("sender_name")]
        public string SenderName { get; set; }

        [JsonProperty("sender_social_id")]
        public string SenderSocialId { get; set; }

        [JsonProperty("sender_network")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SocialNetworkType SenderNetwork { get; set; }

        [Inject]
        public IXmasLogic XmasLogic { get; set; }

        [Inject]
        public Game Game { get; set; }

        public override void OnMessageArrived()
        {
            if (!Game.IsInMainMode)
                return;

            XmasLogic.OnFriendGiftReceived(new Gift
            {
                SenderId = SenderSocialId,
                SenderName = SenderName,
                SocialNetwork = SenderNetwork
            });
            Remove();
        }
    }
}
