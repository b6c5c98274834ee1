/*
 * POSTs a like from the current client for the given profile id and decodes the reply into
 * LikesResponseData.
 */
using System;

using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Social {
	public class PostLikeRequest : ApiRequest<GenericResponseStatus, LikesResponseData> {
		private readonly string profileId;

		public PostLikeRequest(string profileId) {
			this.profileId = profileId;
		}

		public override string Uri => $"api/like/{CurrentClientId}/{profileId}";

		public override HTTPMethods Method => HTTPMethods.Post;
	}
}
