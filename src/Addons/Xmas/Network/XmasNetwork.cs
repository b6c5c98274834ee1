using System.Threading.Tasks;
using BestHTTP;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.Network.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalraLio.MyGym.Addons.Xmas.Network
{
    /// <summary>Whether the player may give a friend a Christmas gift today.</summary>
    public enum CanGiveGiftStatus
    {
        CanGive,
        AlreadyGivenToday
    }

    /// <summary>The game server's part of the Christmas event: gifts between friends.</summary>
    public interface IXmasServerApi
    {
        Task<ApiResponse<GenericResponseStatus, CanGiveGiftResponse>> CanGiveGiftToFriend(Player friend);

        Task<ApiResponse<GenericResponseStatus>> GiveGiftToFriend(Player friend);
    }

    public class XmasServerApi : IXmasServerApi
    {
        [Inject]
        public XNetworkCore NetworkCore { get; set; }

        public Task<ApiResponse<GenericResponseStatus, CanGiveGiftResponse>> CanGiveGiftToFriend(Player friend)
        {
            return NetworkCore.SendAsync(new CanGiveGiftRequest(friend.ProfileId));
        }

        public Task<ApiResponse<GenericResponseStatus>> GiveGiftToFriend(Player friend)
        {
            return NetworkCore.SendAsync(new GiveGiftRequest(friend.ProfileId));
        }
    }

    public class CanGiveGiftResponse
    {
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CanGiveGiftStatus CanGiveGift { get; set; }
    }

    /// <summary>Asks whether the current client may give the friend a gift today.</summary>
    public class CanGiveGiftRequest : ApiRequest<GenericResponseStatus, CanGiveGiftResponse>
    {
        private readonly string friendId;

        public CanGiveGiftRequest(string friendId)
        {
            this.friendId = friendId;
        }

        public override string Uri => $"api/xmas/{CurrentClientId}/gift/{friendId}";
        public override HTTPMethods Method => HTTPMethods.Get;
    }

    /// <summary>The current client gives the friend a gift; the friend gets it as a message.</summary>
    public class GiveGiftRequest : ApiRequest<GenericResponseStatus>
    {
        private readonly string friendId;

        public GiveGiftRequest(string friendId)
        {
            this.friendId = friendId;
        }

        public override string Uri => $"api/xmas/{CurrentClientId}/gift/{friendId}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
