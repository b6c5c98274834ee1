/*
 * Posts a purchase receipt for the current client. A 204 reply maps to VerificationFailed and a
 * 404 to CannotPerformVerification. No typed result is parsed.
 */
using System.Collections.Generic;
using System.Net;
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class InAppVerifyRequest : ApiRequest<PurchaseVerificationStatus>
    {
        private readonly string receipt;

        public InAppVerifyRequest(string receipt)
            => this.receipt = receipt;

        public override string Uri => $"/api/verify/{CurrentClientId}";
        public override HTTPMethods Method => HTTPMethods.Post;

        protected override void AddStatusHandlings(
            IDictionary<HttpStatusCode, PurchaseVerificationStatus> statusHandlings)
        {
            base.AddStatusHandlings(statusHandlings);
            statusHandlings[HttpStatusCode.NoContent] = PurchaseVerificationStatus.VerificationFailed;
            statusHandlings[HttpStatusCode.NotFound] = PurchaseVerificationStatus.CannotPerformVerification;
        }

        /// <summary>
        /// The raw receipt string itself is the request data; it is not wrapped in an object.
        /// </summary>
        protected override object GetRequestData()
            => receipt;
    }
}
