/*
 * Defines two GET requests, both allowed in read-only mode, that fetch mailbox messages: one for
 * the current client and one for a given player's public mailbox. Each sends the date captured at
 * construction as MessagesRequestData and parses the reply into MessagesResponseData.
 */
using System;
using BestHTTP;
using Newtonsoft.Json;
using GalraLio.MyGym.Network.Messages;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class AllMessagesRequest : ApiRequest<GenericResponseStatus, MessagesResponseData>
    {
        private readonly DateTime fromTime;

        public AllMessagesRequest(DateTime fromTime)
            => this.fromTime = fromTime;

        public override bool IsAllowedInReadOnly => true;
        public override string Uri => $"api/mailbox/{CurrentClientId}";
        public override HTTPMethods Method => HTTPMethods.Get;

        protected override object GetRequestData()
            => new MessagesRequestData {date = fromTime};
    }

    public class PublicMessagesRequest : ApiRequest<GenericResponseStatus, MessagesResponseData>
    {
        private readonly DateTime fromTime;

        public PublicMessagesRequest(DateTime fromTime, string playerId)
        {
            this.fromTime = fromTime;
            PlayerId = playerId;
        }

        /// <summary>
        /// The URI is rebuilt on every read from PlayerId, which has a public setter, so changing
        /// PlayerId after construction changes where the request goes.
        /// </summary>
        public override string Uri => $"api/mailbox/public/{PlayerId}";

        public override bool IsAllowedInReadOnly => true;
        public string PlayerId { get; set; }
        public override HTTPMethods Method => HTTPMethods.Get;

        protected override object GetRequestData()
            => new MessagesRequestData {date = fromTime};
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class MessagesResponseData
    {
        /// <summary>
        /// With IgnoreAndPopulate and no explicit default, a reply without a "messages" key leaves
        /// this array null, so readers must handle null as well as empty.
        /// </summary>
        [JsonProperty("messages", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public Message[] messages;
    }

    public class MessagesRequestData
    {
        [JsonProperty] public DateTime date;
    }
}
