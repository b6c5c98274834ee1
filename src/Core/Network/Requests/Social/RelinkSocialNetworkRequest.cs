/*
 * POSTs a relink of the current client to a social account. The account is named in the path by
 * the network enum name and the account id, both fixed at construction.
 */
using System;

using BestHTTP;

using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social {
	public class RelinkSocialNetworkRequest : ApiRequest<GenericResponseStatus> {
		private readonly SocialNetworkType network;

		private readonly string networkId;

		public RelinkSocialNetworkRequest(SocialNetworkType network, string networkId) {
			this.network = network;
			this.networkId = networkId;
		}

		public override string Uri => $"/api/social/relink/{CurrentClientId}/{network}/{networkId}";

		public override HTTPMethods Method => HTTPMethods.Post;
	}
}
