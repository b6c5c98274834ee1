/*
 * POSTs a backup or a restore of the current client's link for one social network, choosing the
 * action path segment from the enum.
 */
using System;

using BestHTTP;

using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Core.Network.Requests.Social {
	public class PostLinkRequest : ApiRequest<GenericResponseStatus> {
		private readonly string action;
		private readonly string network;

		public PostLinkRequest(LinkSocialNetworkAction action, SocialNetworkType socialNetwork) {
			// Backup maps to save_current and any other action maps to restore, e.g.
			// api/link/<client>/save_current/<network>.
			this.action = action == LinkSocialNetworkAction.Backup ? "save_current" : "restore";
			network = socialNetwork.ToString();
		}

		public override string Uri => $"api/link/{CurrentClientId}/{action}/{network}";

		public override HTTPMethods Method => HTTPMethods.Post;
	}
}
