/*
 * Holds the app's login state. TryStartSession logs in once, RefreshLogin repeats the login only
 * after a session has started, and Logout clears state so the next TryStartSession logs in again.
 * Both paths use Login, which reuses an OK status with data. Otherwise Login sends a LoginRequest,
 * stores the status, data and new-client flag, and saves the returned profile id in LocalData
 * before raising onLoginSuccess. Controller must be assigned before a login reaches the network,
 * because Login writes to it.
 */
using System;
using System.Threading.Tasks;

using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.Network.Core;
using GalraLio.MyGym.Core.Network.Requests;
using GalraLio.MyGym.Logic.Core;
using GalraLio.MyGym.Logic.Core.Saves;

namespace GalraLio.MyGym.Core.Network
{
    public class Session
    {
        [Inject] public LocallySavedData LocalData { get; set; }
        [Inject] public XNetworkCore NetworkCore { get; set; }
        [Inject] public IAnalytics Analytics { get; set; }
        
        public event Action<LoginData> onLoginSuccess;

        public ServerApi Controller { get; set; }

        public LoginStatus Status { get; private set; }
        public LoginData Data { get; private set; }
        public bool IsNewClient { get; private set; }

        public bool SessionStarted { get; private set; }

        public void Logout()
        {
            Data = null;
            Status = LoginStatus.NotInitialized;
            SessionStarted = false;
        }

        public async Task<LoginStatus> TryStartSession()
        {
            if (!SessionStarted)
                SessionStarted = await Login(switchToSelf: true, startupLogin: true) == LoginStatus.OK;

            return Status;
        }

        public async Task<LoginStatus> RefreshLogin()
        {
            if (!SessionStarted)
                return LoginStatus.NotInitialized;

            return await Login();
        }

        private async Task<LoginStatus> Login(bool switchToSelf = false, bool startupLogin = false)
        {
            // A cached OK login with data returns without a request, so RefreshLogin reaches the
            // server only after a Logout or a non-OK status.
            if (Status == LoginStatus.OK && Data != null)
            {
                await AsyncTools.GetAwaiter();
                return Status;
            }

            
            var request = new LoginRequest(startupLogin, switchToSelf);
            var apiResponse = await NetworkCore.SendAsync(request);

            var data = apiResponse.Result;
            var isNewClient = request.IsNewClientId;
            // On failure the numeric ErrorCode becomes the LoginStatus with that value.
            Status = !apiResponse.IsOk ? (LoginStatus)apiResponse.ErrorCode : apiResponse.Status;
            Data = data;
            IsNewClient = isNewClient;
            Controller.isNewClientId = IsNewClient;

            if (data == null)
            {
                // A missing result replaces any status set above with InvalidResponse, and Data is
                // already null at this point.
                Status = LoginStatus.InvalidResponse;
                return Status;
            }

            if (LocalData.ProfileId != null && LocalData.ProfileId == data.profileId)
            {
                onLoginSuccess?.Invoke(data);
                return Status;
            }

            if (string.IsNullOrEmpty(LocalData.ProfileId))
            {
                Debug.Log($"Profile (User) ID assigned: {data.profileId}.");
            }
            else
            {
                Debug.LogWarning(
                    $"Profile (User) ID changed, resetting upload/download time stamps! Was: {LocalData.ProfileId}, now: {data.profileId}. This is normal when user re-linked to another profile.");
            }

            LocalData.SetProfileId(data.profileId);
            onLoginSuccess?.Invoke(data);

            return Status;
        }
    }
}
