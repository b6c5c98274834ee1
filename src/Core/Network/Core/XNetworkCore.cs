/*
 * Sends every API request through one path that checks reachability and read-only mode, attaches
 * settings, client id and boot data, can boot and refresh the login, and then runs the request
 * through a shared request cache. The typed SendAsync overloads go through InternalSendAsync,
 * which turns exceptions into statuses, writes the outcome onto the request and folds it into
 * CachedStatus, dispatching NetworkStatusChanged when that value changes. Boot uses the same
 * SendAsync path, so it also updates the cached status and stores NetBootData for later requests.
 * All cache executions read one cancellation token source, which CancelAllRequests replaces, and
 * resuming the app resets the cache.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Core.Strange.Signals;
using Newtonsoft.Json;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;
using UnityEngine;

namespace GalraLio.MyGym.Core.Network.Core
{
    public class XNetworkCore : INetworkStatusChecker
    {
        /// <summary>
        /// Starts at OK and is afterwards written only by UpdateNetworkStatus, so it holds the
        /// collapsed status, not the raw result of the last request.
        /// </summary>
        public GenericNetworkStatus CachedStatus { get; private set; } = GenericNetworkStatus.OK;
        public BootData NetBootData { get; private set; }
        public GenericNetworkStatus BootStatus { get; private set; }

        private readonly RequestCache cache = new RequestCache();

        /// <summary>
        /// Not readonly because CancelAllRequests replaces it; each cache execution reads the token
        /// at call time.
        /// </summary>
        private CancellationTokenSource globalCancellationTokenSource = new CancellationTokenSource();

        public GenericNetworkStatus CurrentStatus
        {
            get
            {
                // Live reachability overrides only an OK cached status; any other cached status is
                // returned unchanged, so a status already recorded wins over being offline.
                return CachedStatus == GenericNetworkStatus.OK &&
                       Application.internetReachability == NetworkReachability.NotReachable
                    ? GenericNetworkStatus.NetworkUnavailable
                    : CachedStatus;
            }
        }

        [Inject] public NetworkStatusChanged NetworkStatusChanged { get; set; }

        [Inject] public NetworkSettings NetworkSettings { get; set; }

        [Inject] public JsonSerializerSettings JsonSerializerSettings { get; set; }

        [Inject] public Session Session { get; set; }

        [Inject] public Game Game { get; set; }

        [Inject] public LocallySavedData LocallySavedData { get; set; }

        [Inject] public ApplicationPausedSignal ApplicationPausedSignal { get; set; }

        public string CurrentClientId
        {
            get { return LocallySavedData.ClientId; }
        }

        [PostConstruct]
        public void Init()
        {
            // Only the resume event (paused is false) resets the request cache; pausing leaves it
            // untouched.
            ApplicationPausedSignal.AddListener(paused =>
            {
                if (!paused)
                {
                    cache.ResetCache();
                }
            });
        }

        public void CancelAllRequests()
        {
            // Cancel first, then replace: requests holding the old token see the cancellation,
            // while any request started afterwards gets a fresh, uncancelled token instead of
            // failing at once.
            globalCancellationTokenSource.Cancel();
            globalCancellationTokenSource = new CancellationTokenSource();
        }

        public async Task<GenericNetworkStatus> ExecuteRequestAsync(ApiRequest request)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return GenericNetworkStatus.NetworkUnavailable;
            }

            if (Game.IsReadOnly && !request.IsAllowedInReadOnly)
            {
                Debug.LogWarning($"Executing {request} is forbidden in readonly mode");
                return GenericNetworkStatus.ForbiddenInReadOnly;
            }

            request.Settings = NetworkSettings.Data;
            request.JsonSerializer = JsonSerializerSettings;
            request.CurrentClientId = CurrentClientId;

            if (request.NeedBootRequest)
            {
                // Booting goes through SendAsync, which re-enters this method with the
                // BootRequest, so the boot also passes the reachability and read-only checks and
                // updates CachedStatus.
                BootStatus = await BootAsync(request);
                if (BootStatus != GenericNetworkStatus.OK)
                {
                    Debug.Log($"Returning Boot Status {BootStatus}");
                    return BootStatus;
                }
            }

            // Assigned even when no boot ran in this call, so the request gets whatever the last
            // boot stored, or null if no boot has run yet.
            request.BootData = NetBootData;

            if (request.NeedLogin)
            {
                LoginStatus loginStatus = await Session.RefreshLogin();
                if(loginStatus != LoginStatus.OK)
                {
                    // The login status is converted into a GenericNetworkStatus by its numeric
                    // value.
                    return (GenericNetworkStatus)loginStatus;
                }
            }

            await cache.GetOrExecuteRequest(request, globalCancellationTokenSource.Token);
            return request.GenericStatus;
        }

        private async Task<GenericNetworkStatus> BootAsync(ApiRequest request)
        {
            var boot = await SendAsync(new BootRequest(request));
            // NetBootData is replaced even when the boot fails; a transport failure is returned as
            // it is, otherwise the boot's own Status is returned.
            NetBootData = boot.Result;
            return boot.GenericStatus == GenericNetworkStatus.OK ? boot.Status : boot.GenericStatus;
        }

        public async Task<ApiResponse<TStatus>> SendAsync<TStatus>(ApiRequest<TStatus> request)
            where TStatus : struct
        {
            // InternalSendAsync returns the same object it received, so this cast back to the
            // typed request always matches.
            return ((ApiRequest<TStatus>)await InternalSendAsync(request)).Response;
        }

        public async Task<ApiResponse<TStatus, TResult>> SendAsync<TStatus, TResult>(ApiRequest<TStatus, TResult> request)
            where TStatus : struct
        {
            return ((ApiRequest<TStatus, TResult>)await InternalSendAsync(request)).Response;
        }

        private async Task<ApiRequest> InternalSendAsync(ApiRequest request)
        {
            GenericNetworkStatus genericStatus;
            try
            {
                genericStatus = await ExecuteRequestAsync(request);
            }
            catch (OperationCanceledException)
            {
                Debug.LogWarning($"Call to {request.Uri} was cancelled (probably due to scene reload)");
                genericStatus = GenericNetworkStatus.NotInitialized;
            }
            catch (Exception ex)
            {
                Debug.LogError($"Exception during call to {request.Uri}: " + ex);
                genericStatus = GenericNetworkStatus.ConnectionFailed;
            }
            // Runs for every outcome, including the early returns of ExecuteRequestAsync; a direct
            // call to ExecuteRequestAsync does not reach this step.
            UpdateNetworkStatus(genericStatus);
            request.GenericStatus = genericStatus;
            return request;
        }

        private void UpdateNetworkStatus(GenericNetworkStatus status)
        {
            var intStatus = Convert.ToInt32(status);
            // Zero, any value above 1 and ForbiddenInReadOnly all become 1, so only 1 or a
            // negative value reaches CachedStatus; for example, 5 becomes 1 and -2 stays -2.
            if (intStatus > 1 || (int) status == 0 || status == GenericNetworkStatus.ForbiddenInReadOnly)
            {
                intStatus = 1;
            }

            status = (GenericNetworkStatus) intStatus;
            if (CachedStatus != status)
            {
                CachedStatus = status;
                NetworkStatusChanged.Dispatch(CachedStatus);
            }
        }
    }
}
