/*
 * POSTs a request to link the current client to a social network account. The network enum name
 * and account id go into the path, and the display name is supplied as the body object
 * LinkAccountRequest.
 */
using System;

using BestHTTP;

using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social {
	public class LinkSocialNetworkRequest : ApiRequest<GenericResponseStatus> {
		private readonly SocialNetworkType network;
		private readonly string networkId;
		private readonly string name;

		public LinkSocialNetworkRequest(SocialNetworkType network, string networkId, string name) {
			this.network = network;
			this.networkId = networkId;
			this.name = name;
		}

		public override string Uri => $"/api/social/link/{CurrentClientId}/{network}/{networkId}";

		public override HTTPMethods Method => HTTPMethods.Post;

		protected override object GetRequestData() {
			return new LinkAccountRequest { Name = name };
		}
	}

	public class LinkAccountRequest {
		public string Name { get; set; }
	}
}
