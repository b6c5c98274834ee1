/*
 * POSTs a restore of the current client from a social account. The account is named in the path by
 * the network enum name and the account id, both fixed at construction.
 */
using System;

using BestHTTP;

using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social {
	public class RestoreSocialNetworkRequest : ApiRequest<GenericResponseStatus> {
		private readonly SocialNetworkType network;
		private readonly string networkId;

		public RestoreSocialNetworkRequest(SocialNetworkType network, string networkId) {
			this.network = network;
			this.networkId = networkId;
		}

		public override string Uri => $"/api/social/restore/{CurrentClientId}/{network}/{networkId}";

		public override HTTPMethods Method => HTTPMethods.Post;
	}
}
