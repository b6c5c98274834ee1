/*
 * Uploads the packed save for the current client without requiring login, wrapped together with
 * the device's UTC time taken when the payload is built. The reply carries the time the profile
 * was stored. A 404 maps to NotFound and a 409 to Conflict.
 */
using System.Collections.Generic;
using System.Net;
using BestHTTP;
using System;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class PostProfileRequest : ApiRequest<SendProfileDataStatus, ProfileApiPostResponseData>
    {
        private readonly string packedSave;

        public PostProfileRequest(string packedSave)
            => this.packedSave = packedSave;

        public override bool NeedLogin => false;

        public override string Uri => $"/api/profile/{CurrentClientId}";

        public override HTTPMethods Method => HTTPMethods.Post;

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, SendProfileDataStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            statusHandlings[HttpStatusCode.NotFound] = SendProfileDataStatus.NotFound;
            statusHandlings[HttpStatusCode.Conflict] = SendProfileDataStatus.Conflict;
        }

        /// <summary>
        /// A new payload, and so a new timestamp, is created on every call.
        /// </summary>
        protected override object GetRequestData()
            => new ProfileApiPostRequestData(packedSave);
    }

    public class ProfileApiPostResponseData
    {
        public DateTime profile_saved;

        public ProfileApiPostResponseData(DateTime profile_saved)
        {
            this.profile_saved = profile_saved;
        }

        /// <summary>
        /// Json.NET uses this parameterless constructor, so a reply without profile_saved reads as
        /// DateTime.MinValue.
        /// </summary>
        public ProfileApiPostResponseData()
        {
            profile_saved = DateTime.MinValue;
        }
    }

    public class ProfileApiPostRequestData
    {
        public string save;
        public DateTime client_time;

        public ProfileApiPostRequestData(string save)
        {
            this.save = save;
            // Captured when this object is built inside GetRequestData, not when
            // PostProfileRequest was constructed.
            client_time = DateTime.UtcNow;
        }
    }
}
