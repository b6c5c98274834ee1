/*
 * Requests a page of a leaderboard for the current client, "fitpoints" unless another type is
 * given. The start index and the friends-only flag are sent as LeaderboardRequestData. The reply
 * fills LeaderboardResponseData with the records, the caller's own record and a flag for further
 * pages.
 */
using System.Collections.Generic;
using System.Net;
using BestHTTP;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class GetLeaderboardRequest : ApiRequest<GetLeaderboardStatus, LeaderboardResponseData>
    {
        private readonly int index;
        private readonly bool friendsOnly;
        private readonly string leaderboardType;

        /// <summary>
        /// leaderboardType is inserted into the URI path as given, with no escaping.
        /// </summary>
        public GetLeaderboardRequest(int index, bool friendsOnly, string leaderboardType = "fitpoints")
        {
            this.index = index;
            this.friendsOnly = friendsOnly;
            this.leaderboardType = leaderboardType;
        }

        public override string Uri => $"api/leaderboard/{leaderboardType}/{CurrentClientId}";
        public override bool IsAllowedInReadOnly => true;
        public override HTTPMethods Method => HTTPMethods.Get;

        protected override object GetRequestData()
            => new LeaderboardRequestData {friendsOnly = friendsOnly, startIndex = index};

        protected override void AddStatusHandlings(IDictionary<HttpStatusCode, GetLeaderboardStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            // A 416 reply is reported as NoSocialProfile; every other code keeps the base mapping.
            statusHandlings[HttpStatusCode.RequestedRangeNotSatisfiable] = GetLeaderboardStatus.NoSocialProfile;
        }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class LeaderboardResponseData
    {
        /// <summary>
        /// With IgnoreAndPopulate, absent keys keep their defaults, so records may be null and
        /// hasMoreRecords false.
        /// </summary>
        [JsonProperty("records", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public LeaderboardRecord[] records;

        [JsonProperty("myRecord", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public LeaderboardRecord myRecord = default(LeaderboardRecord);

        [JsonProperty("hasMoreRecords", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public bool hasMoreRecords;
    }

    /// <summary>
    /// Field names serialize as written: friendsOnly and startIndex.
    /// </summary>
    public class LeaderboardRequestData
    {
        [JsonProperty] public bool friendsOnly;

        [JsonProperty] public int startIndex;
    }
}
