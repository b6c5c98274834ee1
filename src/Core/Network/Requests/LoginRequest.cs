/*
 * Logs the current client in with a POST that carries the switch flag. Only one such request runs
 * at a time, and startup logins use their own timeouts from Settings. Both 200 and 201 count as
 * success. A 201 marks the client id as new, and HandleResponse then writes the current id into
 * both client id fields of the result.
 */
using System.Collections.Generic;
using System.Net;
using BestHTTP;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class LoginRequest : ApiRequest<LoginStatus, LoginData>
    {
        /// <summary>
        /// Starts as ConnectionFailed rather than the enum's first value until a response sets it.
        /// </summary>
        public override LoginStatus Status { get; protected set; } = LoginStatus.ConnectionFailed;

        public LoginRequest(bool isStartupLogin = false, bool switchToSelf = false)
        {
            IsStartupLogin = isStartupLogin;
            SwitchToSelf = switchToSelf;
        }

        public override bool NeedLogin => false;
        public override bool IsAllowedInReadOnly => true;
        public override HTTPMethods Method => HTTPMethods.Post;

        public override string Uri => $"/api/login/{CurrentClientId}";

        public override bool OnlyOneAtTime => true;

        public override float ConnectionTimeout =>
            IsStartupLogin ? Settings.startupLoginConnectionTimeout : base.ConnectionTimeout;

        public override float Timeout => IsStartupLogin ? Settings.startupLoginTimeout : base.Timeout;

        protected override object GetRequestData()
            => new LoginApiPostRequestData(SwitchToSelf);

        public bool IsStartupLogin { get; }
        public bool SwitchToSelf { get; }
        public bool IsNewClientId { get; private set; }

        /// <summary>
        /// 201 must be listed here too; otherwise its body would not be parsed, and Result would
        /// still be null when HandleResponse writes into it.
        /// </summary>
        protected override HttpStatusCode[] AcceptableCodes => new[] {HttpStatusCode.OK, HttpStatusCode.Created};

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, LoginStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            // Mapping 201 to OK lets HandleResponse's success branch run for newly created client
            // ids.
            statusHandlings[HttpStatusCode.Created] = LoginStatus.OK;
        }

        protected override void HandleResponse()
        {
            if (Status == LoginStatus.OK)
            {
                // For example, a 201 sets IsNewClientId and copies CurrentClientId into
                // lastClientId and activeClientId, while a 200 keeps the values the server sent.
                IsNewClientId = Request.Response.StatusCode == 201;

                if (IsNewClientId)
                {
                    Result.lastClientId = CurrentClientId;
                    Result.activeClientId = CurrentClientId;
                }
            }
        }

        private struct LoginApiPostRequestData
        {
            /// <summary>
            /// Serialized under the JSON key "switch".
            /// </summary>
            [JsonProperty("switch")] public bool switchToSelf;

            public LoginApiPostRequestData(bool switchToSelf)
            {
                this.switchToSelf = switchToSelf;
            }
        }
    }
}
