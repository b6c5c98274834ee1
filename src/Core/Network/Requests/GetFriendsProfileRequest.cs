/*
 * GETs a friend's profile as application/octet-stream. Because the result type is byte[], the base
 * class decodes the body from Base64 text rather than taking the raw bytes.
 */
using BestHTTP;
using GalraLio.MyGym.Core.Network.Shared;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class GetFriendsProfileRequest : ApiRequest<DownloadFriendSaveStatus, byte[]>
    {
        private readonly string friendId;

        public GetFriendsProfileRequest(string friendId)
            => this.friendId = friendId;

        public override bool IsAllowedInReadOnly => true;
        public override string Uri => $"/api/profile/friend/{friendId}";
        public override HTTPMethods Method => HTTPMethods.Get;
        public override ContentType ContentType => ContentType.OctetStream;
    }
}
