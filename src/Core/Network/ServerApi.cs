/*
 * Wraps each server call behind IServerApi: most public methods build one request object, await
 * NetworkCore.SendAsync with it and hand back the response as is. The injected Session,
 * LocallySavedData and NetworkCore are shared by all calls, and the PostConstruct step logs the
 * session out, flags a new client id and registers this object as the session's controller.
 * GetFriendsAsync and PurchaseVerificationAsync also check the response and, on failure, await
 * ReportErrorAsync. That method turns the callback-driven modal from ReportError into a Task.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Network.Requests.Admin;
using GalraLio.MyGym.Core.Network.Requests.Social;
using GalraLio.MyGym.Core.Network.Shared;
using GalraLio.MyGym.Core.Social;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Core.Network
{
    [Implements(typeof(IServerApi))]
    public class ServerApi : IServerApi
    {
        /// <summary>
        /// Filled from the injection binding named "Global", not the default one.
        /// </summary>
        [Inject("Global")]
        public ICoroutineProvider CoroutineProvider { get; set; }

        [Inject]
        public LocallySavedData LocallySavedData { get; set; }

        [Inject]
        public NetworkSettings NetworkSettings { get; set; }

        [Inject]
        public Session Session { get; set; }

        [Inject]
        public XNetworkCore NetworkCore { get; set; }

        [Inject]
        public IModalConfirmWindow ModalConfirmWindow { get; set; }

        /// <summary>
        /// Starts false and is set to true by SetDefaults during Awake.
        /// </summary>
        public bool isNewClientId { get; set; } = false;
        /// <summary>
        /// Read through to LocallySavedData on every access rather than cached here.
        /// </summary>
        public string ProfileId => LocallySavedData.ProfileId;

        /// <summary>
        /// Runs after the injected properties are filled, since it uses Session.
        /// </summary>
        [PostConstruct]
        public void Awake()
        {
            // Logs the session out before this object is assigned as Session.Controller on the
            // next line.
            SetDefaults();

            Session.Controller = this;
        }


        public async Task<ApiResponse<GenericResponseStatus>> PostFriends(SocialNetworkType type, List<string> friendIds)
        {
            var response = await NetworkCore.SendAsync(new PostFriendsRequest(friendIds, type));
            return response;
        }

        public async Task<ApiResponse<GenericResponseStatus>> RevokePrivateDataCollectingConsent()
        {
            return await NetworkCore.SendAsync(new RevokeConsentRequest());
        }

        public async Task<ApiResponse<GenericResponseStatus>> DeleteAccount()
        {
            return await NetworkCore.SendAsync(new DeleteAccountRequest());
        }

        public async Task<ApiResponse<SendFriendsStatus, PostFriendsResponseData>> SendFriends(UserSocialInfo info)
        {
            return await NetworkCore.SendAsync(new SendFriendsRequest(info));
        }

        public async Task<ApiResponse<GetLeaderboardStatus, LeaderboardResponseData>> GetLeaderboardAsync(int index, bool friendsOnly, string id)
        {
            return await NetworkCore.SendAsync(new GetLeaderboardRequest(index, friendsOnly, id));
        }

        public async Task<ApiResponse<GenericResponseStatus, PossibleFriendsResponseData>> GetPossibleFriendsAsync()
        {
            return await NetworkCore.SendAsync(new GetPossibleFriendsRequest());
        }

        public async Task<ApiResponse<GenericResponseStatus>> FollowAsync(string followeeId)
        {
            return await NetworkCore.SendAsync(new FollowRequest(followeeId));
        }

        public async Task<ApiResponse<GenericResponseStatus>> UnfollowAsync(string followeeId)
        {
            return await NetworkCore.SendAsync(new UnfollowRequest(followeeId));
        }

        public async Task<ApiResponse<GenericResponseStatus, LikesResponseData>> GetLikesAsync(string profile)
        {
            return await NetworkCore.SendAsync(new GetLikesRequest(profile));
        }

        public async Task<ApiResponse<GenericResponseStatus, LikesResponseData>> LikeAsync(string profile)
        {
            return await NetworkCore.SendAsync(new PostLikeRequest(profile));
        }

        public async Task<ApiResponse<GenericResponseStatus, MessagesResponseData>> GetAllMessages(DateTime time)
        {
            return await NetworkCore.SendAsync(new AllMessagesRequest(time));
        }

        public async Task<ApiResponse<GenericResponseStatus, MessagesResponseData>> GetPublicMessages(DateTime time, string pid)
        {
            return await NetworkCore.SendAsync(new PublicMessagesRequest(time, pid));
        }

        public async Task<ApiResponse<GenericResponseStatus>> AskForHelpAsync(int eid)
        {
            return await NetworkCore.SendAsync(new AksForHelpRequest(eid));
        }

        /// <summary>
        /// Both timeout values go unchanged into the BootRequest.
        /// </summary>
        public async Task<ApiResponse<GenericNetworkStatus, BootData>> BootAsync(float connectTimeout, float timeout)
        {
            return await NetworkCore.SendAsync(new BootRequest(connectTimeout, timeout));
        }

        public async Task<ApiResponse<GenericResponseStatus>> ProvideHelpAsync(string friendId, int equipId)
        {
            return await NetworkCore.SendAsync(new HelpFixEquipmentRequest(friendId, equipId));
        }

        public async Task<ApiResponse<GenericResponseStatus>> RemoveMessageAsync(string messageId)
        {
            return await NetworkCore.SendAsync(new RemoveMessageRequest(messageId));
        }

        public async Task<ApiResponse<SendProfileDataStatus>> PostProfileAsync(string packedSave)
        {
            return await NetworkCore.SendAsync(new PostProfileRequest(packedSave));
        }

        public async Task<ApiResponse<GetProfileDataStatus, GetProfileResponseData>> GetProfileAsync()
        {
            return await NetworkCore.SendAsync(new GetProfileRequest());
        }

        public async Task<ApiResponse<GenericResponseStatus, GetSocialStatusResponseData>> GetSocialStatus(SocialNetworkType network, string id, bool detailedResponse = false)
        {
            return await NetworkCore.SendAsync(new GetSocialStatusRequest(network, id, detailedResponse));
        }

        public async Task<ApiResponse<GenericResponseStatus>> LinkSocialNetworkAsync(SocialNetworkType network, string id, string name)
        {
            return await NetworkCore.SendAsync(new LinkSocialNetworkRequest(network, id, name));
        }

        public async Task<ApiResponse<GenericResponseStatus>> RelinkSocialNetworkAsync(SocialNetworkType network, string id)
        {
            return await NetworkCore.SendAsync(new RelinkSocialNetworkRequest(network, id));
        }

        public async Task<ApiResponse<GenericResponseStatus>> RestoreAccountFromSocialNetworkAsync(SocialNetworkType network, string id)
        {
            return await NetworkCore.SendAsync(new RestoreSocialNetworkRequest(network, id));
        }

        public async Task<ApiResponse<GenericResponseStatus, GetClientIdResponseData>> GetCidAsync(string pid, string key)
        {
            return await NetworkCore.SendAsync(new GetClientIdRequest(pid, key));
        }

        /// <summary>
        /// Unlike most methods here, returns a plain tuple rather than the ApiResponse, and reports
        /// failures itself; silentErrors defaults to true, so callers get no modal unless they pass
        /// false.
        /// </summary>
        public async Task<(GetFriendsStatus Status, FriendInfo[] Friends)> GetFriendsAsync(bool silentErrors = true)
        {
            var info = await NetworkCore.SendAsync(new GetFriendsRequest());

            if (!info.IsOk)
            {
                // When not silent, this await does not finish until the modal's continue callback
                // sets the task's result, because ReportErrorAsync is called without showRetry.
                var silencedReport = await ReportErrorAsync(info.ErrorCode, Loc.Get("CannotGetFriends"), silent: silentErrors);
                // On failure the raw ErrorCode is cast into GetFriendsStatus and the friends array
                // is null, so callers must check the status before using the array.
                return ((GetFriendsStatus) info.ErrorCode, null);
            }

            return (info.Status, info.Result.friends);
        }

        public async Task<ApiResponse<DownloadFriendSaveStatus, byte[]>> GetFriendsSave(string friendProfileId)
        {
            return await NetworkCore.SendAsync(new GetFriendsProfileRequest(friendProfileId));
        }

        /// <summary>
        /// Overload of the id-and-name form above: this one sends a PostLinkRequest built from a
        /// link action and network type.
        /// </summary>
        public async Task<ApiResponse<GenericResponseStatus>> LinkSocialNetworkAsync(LinkSocialNetworkAction action, SocialNetworkType socialSocialNetwork)
        {
            return await NetworkCore.SendAsync(new PostLinkRequest(action, socialSocialNetwork));
        }

        /// <summary>
        /// Resets the session and marks the client id as new.
        /// </summary>
        private void SetDefaults()
        {
            Session.Logout();
            isNewClientId = true;
        }

        private void ReportGenericError(GenericNetworkStatus status, string customMessage, Action onContinue, Action onRetry = null)
        {
        }

        /// <summary>
        /// Chooses how to show a failure from the status's numeric value; TStatus is any enum-like
        /// struct convertible to int.
        /// </summary>
        private void ReportError<TStatus>(TStatus status, string customMessage, Action onContinue, Action onRetry = null) where TStatus: struct, IConvertible
        {
            // Every status enum is reduced to an int so zero or negative values can be handled as
            // the shared GenericNetworkStatus codes, for example -2 becomes
            // (GenericNetworkStatus)(-2), while positive values stay type-specific.
            int normalized = Convert.ToInt32(status);
            if (normalized <= 0)
            {
                ReportGenericError((GenericNetworkStatus) normalized, customMessage, onContinue, onRetry);
            }
            else
            {
                // Localization keys are built from the enum type name plus the value's string
                // form; for a GetFriendsStatus value named Foo the keys are
                // GetFriendsStatusFooHeader and GetFriendsStatusFooMessage.
                var header = Loc.Get(string.Format("{0}{1}Header", typeof(TStatus).Name, status));
                var message = Loc.Get(string.Format("{0}{1}Message", typeof(TStatus).Name, status), customMessage);

                // With a retry callback the dialog offers Continue and Retry; otherwise the second
                // button is labelled "Cancel" with no action, so only onContinue can run.
                if (onRetry != null)
                {
                    ModalConfirmWindow.QueueModalConfirmMessage(header, message, onContinue, Loc.Get("idContinue"), onRetry, Loc.Get("idRetry"), GalraLio.MyGym.View.UI.ModalConfirmWindow.IconType.Default);
                }
                else
                {
                    ModalConfirmWindow.QueueModalConfirmMessage(header, message, onContinue, Loc.Get("idContinue"), null, "Cancel", GalraLio.MyGym.View.UI.ModalConfirmWindow.IconType.Default);
                }
            }
        }

        /// <summary>
        /// Returns response.Status whether or not a generic error occurred, but only after any
        /// error report awaited below has completed.
        /// </summary>
        public async Task<PurchaseVerificationStatus> PurchaseVerificationAsync(string receipt)
        {
            var response = await NetworkCore.SendAsync(new InAppVerifyRequest(receipt));
            // Only generic network failures are reported here; verification-specific statuses go
            // back to the caller unreported.
            if (response.HasGenericErrors)
            {
                var silencedReport =
                    await ReportErrorAsync(response.GenericStatus,
                        Loc.Get("PurchaseVerificationStatusCannotPerformVerification"));
            }

            return response.Status;
        }

        /// <summary>
        /// Bridges ReportError's callbacks to an awaitable result: true means the user continued
        /// and false means they chose retry. When silent, nothing is shown and a completed false is
        /// returned at once, so silent calls look the same as a retry choice.
        /// </summary>
        private Task<bool> ReportErrorAsync<TStatus>(TStatus status, string customMessage, bool showRetry = false, bool silent = false) where TStatus: struct, IConvertible
        {
            if (silent)
            {
                return Task.FromResult(false);
            }

            // The task stays pending until one of the dialog callbacks below sets its result.
            var tcs = new TaskCompletionSource<bool>();
            // The retry callback is passed only when showRetry is true, which is what makes
            // ReportError show the Retry button.
            ReportError(status, customMessage, () => tcs.SetResult(true), showRetry ? (Action) (() => tcs.SetResult(false)) : null);
            return tcs.Task;
        }

    }
}
