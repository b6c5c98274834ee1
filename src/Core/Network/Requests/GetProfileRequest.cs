/*
 * Downloads the current client's saved profile without requiring login, and maps 404 to NotFound.
 * A reply whose save string is null or empty is downgraded to InvalidResponse.
 * GetProfileResponseData carries the save and two timestamps, and its parameterless constructor
 * sets an empty save and DateTime.MinValue for both.
 */
using System.Collections.Generic;
using System.Net;
using BestHTTP;
using System;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class GetProfileRequest : ApiRequest<GetProfileDataStatus, GetProfileResponseData>
    {
        public override bool NeedLogin => false;
        public override bool IsAllowedInReadOnly => true;
        public override HTTPMethods Method => HTTPMethods.Get;

        public override string Uri => $"/api/profile/{CurrentClientId}";

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, GetProfileDataStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            statusHandlings[HttpStatusCode.NotFound] = GetProfileDataStatus.NotFound;
        }

        /// <summary>
        /// A null Result and an empty save are treated alike: either one sets Status to
        /// InvalidResponse, while a non-empty save leaves Status as it was.
        /// </summary>
        protected override void HandleResponse()
        {
            if (!String.IsNullOrEmpty(Result?.save))
                return;

            Status = GetProfileDataStatus.InvalidResponse;
        }
    }

    /// <summary>
    /// There are no JSON attributes, so the fields map to keys under their exact names, such as
    /// client_time and profile_saved.
    /// </summary>
    public class GetProfileResponseData
    {
        public string save;
        public DateTime client_time;
        public DateTime profile_saved;

        public GetProfileResponseData(string save, DateTime client_time, DateTime profileSaved)
        {
            this.save = save;
            this.client_time = client_time;
            profile_saved = profileSaved;
        }


        public GetProfileResponseData()
        {
            save = string.Empty;
            client_time = DateTime.MinValue;
            profile_saved = DateTime.MinValue;
        }
    }
}
