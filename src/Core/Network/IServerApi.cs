/*
 * Declares the server's asynchronous calls, grouped by feature. Most return an ApiResponse
 * carrying a per-call status type and, where the call returns data, a typed payload. Purchase
 * verification returns only its status, and GetFriendsAsync returns a named tuple of status and
 * friends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Network.Requests.Admin;
using GalraLio.MyGym.Core.Network.Requests.Social;
using GalraLio.MyGym.Core.Network.Shared;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network
{
    /// <summary>
    /// The game server's calls (ServerApi). Every call answers with the transport status and the
    /// request's own status; none throws when the server cannot be reached.
    /// </summary>
    public interface IServerApi
    {
        // Profile (cloud save)
        Task<ApiResponse<SendProfileDataStatus>> PostProfileAsync(string packedSave);
        /// <summary>
        /// The payload is a GetProfileResponseData; PostProfileAsync above sends the save as an
        /// already packed string.
        /// </summary>
        Task<ApiResponse<GetProfileDataStatus, GetProfileResponseData>> GetProfileAsync();
        /// <summary>
        /// Fetches a friend's save by friend profile id, as raw bytes.
        /// </summary>
        Task<ApiResponse<DownloadFriendSaveStatus, byte[]>> GetFriendsSave(string friendProfileId);

        // Account
        Task<ApiResponse<GenericResponseStatus>> DeleteAccount();
        Task<ApiResponse<GenericResponseStatus>> RevokePrivateDataCollectingConsent();
        /// <summary>
        /// Takes pid and key and returns a GetClientIdResponseData.
        /// </summary>
        Task<ApiResponse<GenericResponseStatus, GetClientIdResponseData>> GetCidAsync(string pid, string key);

        // In-app purchases
        Task<PurchaseVerificationStatus> PurchaseVerificationAsync(string receipt);

        // Social networks
        Task<ApiResponse<GenericResponseStatus, GetSocialStatusResponseData>> GetSocialStatus(SocialNetworkType network, string id, bool detailedResponse = false);
        /// <summary>
        /// Linking sends both the account id and a name, while relinking and restoring below send
        /// only the id.
        /// </summary>
        Task<ApiResponse<GenericResponseStatus>> LinkSocialNetworkAsync(SocialNetworkType network, string id, string name);
        Task<ApiResponse<GenericResponseStatus>> RelinkSocialNetworkAsync(SocialNetworkType network, string id);
        Task<ApiResponse<GenericResponseStatus>> RestoreAccountFromSocialNetworkAsync(SocialNetworkType network, string id);
        Task<ApiResponse<GenericResponseStatus>> PostFriends(SocialNetworkType type, List<string> friendIds);

        // Friends and likes
        Task<(GetFriendsStatus Status, FriendInfo[] Friends)> GetFriendsAsync(bool silentErrors = true);
        Task<ApiResponse<GenericResponseStatus, PossibleFriendsResponseData>> GetPossibleFriendsAsync();
        /// <summary>
        /// Follow and unfollow are keyed by the followee's id.
        /// </summary>
        Task<ApiResponse<GenericResponseStatus>> FollowAsync(string followeeId);
        Task<ApiResponse<GenericResponseStatus>> UnfollowAsync(string followeeId);
        /// <summary>
        /// Reading likes and liking a profile return the same LikesResponseData payload.
        /// </summary>
        Task<ApiResponse<GenericResponseStatus, LikesResponseData>> GetLikesAsync(string profile);
        Task<ApiResponse<GenericResponseStatus, LikesResponseData>> LikeAsync(string profile);

        // Leaderboards
        Task<ApiResponse<GetLeaderboardStatus, LeaderboardResponseData>> GetLeaderboardAsync(int index, bool friendsOnly, string id);

        // Messages
        Task<ApiResponse<GenericResponseStatus, MessagesResponseData>> GetAllMessages(DateTime time);
        /// <summary>
        /// Like GetAllMessages, but also takes a pid along with the time.
        /// </summary>
        Task<ApiResponse<GenericResponseStatus, MessagesResponseData>> GetPublicMessages(DateTime time, string pid);
        Task<ApiResponse<GenericResponseStatus>> RemoveMessageAsync(string messageId);
    }
}
