/*
 * Turns avatar textures fetched from a social network into sprites and caches them by user id.
 * Both public methods check the cache first. On a miss they wrap the network's callback in a
 * TaskCompletionSource, which OnAvatarLoaded completes, so callers can simply await the result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Friends;
using GalraLio.MyGym.Core.SocialAPI.Networks;
using UnityEngine;

namespace GalraLio.MyGym.Core.SocialAPI
{
	public class AvatarLoader
	{
		[Inject]
		public ISocialManager SocialManager { get; set; }

		/// <summary>
		/// Keyed by network user id alone and shared by both public methods. Null results are never
		/// stored, so a failed load is requested again on the next call.
		/// </summary>
		private readonly IDictionary<string, Sprite> avatarsCache = new Dictionary<string, Sprite>();

		public async Task<Sprite> GetAvatarAsync(NetworkType network, string id)
		{
			if (id == null)
				return null;

			if (avatarsCache.ContainsKey(id))
			{
				var avatar = avatarsCache[id];
				Debug.Log("Returning from cache");
				return avatar;
			}

			var tcs = new TaskCompletionSource<Sprite>();
			SocialManager.GetNetwork(network).GetAvatarPicture(id, (net, texture) =>
			{
				OnAvatarLoaded(id, tcs, texture);
			});

			return await tcs.Task;
		}

		public async Task<Sprite> RefreshAvatarFor(Player player)
		{
			if (avatarsCache.ContainsKey(player.NetworkId))
				return avatarsCache[player.NetworkId];

			// A sprite already set on the player is cached and returned without a network request.
			if (player.Avatar != null)
			{
				avatarsCache[player.NetworkId] = player.Avatar;
				return player.Avatar;
			}

			var tcs = new TaskCompletionSource<Sprite>();
			SocialManager.GetNetwork(player.Network).GetAvatarPicture(player.NetworkId, (network, texture) =>
			{
				OnAvatarLoaded(player.NetworkId, tcs, texture);
			});

			return await tcs.Task;
		}

		private void OnAvatarLoaded(string networkId, TaskCompletionSource<Sprite> tcs, Texture2D texture)
		{
			if (texture == null)
			{
				tcs.SetResult(null);
				return;
			}

			var rect = new Rect(0, 0, texture.width, texture.height);
			// The pivot is at the centre at 100 pixels per unit, so a 200x200 texture gives a
			// sprite 2 units wide.
			var newAvatar = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100);
			avatarsCache[networkId] = newAvatar;
			tcs.SetResult(newAvatar);
		}
	}
}
