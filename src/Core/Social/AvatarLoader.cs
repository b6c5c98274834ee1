/*
 * Turns a social network id into a Sprite avatar, cached by id alone. A request reaches the loader
 * whose Type matches the network only if SocialManager returns that network, and the texture
 * becomes a centre-pivoted sprite that is then stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Friends;
using UnityEngine;

namespace GalraLio.MyGym.Core.Social
{
	public class AvatarLoader
	{
		[Inject]
		public ISocialManager SocialManager { get; set; }

		private readonly IDictionary<string, Sprite> avatarsCache = new Dictionary<string, Sprite>();

		private readonly List<SocialNetworkAvatarLoader> loaders = new List<SocialNetworkAvatarLoader>
		{
			new FacebookAvatarLoader(),
			new GameCenterAvatarLoader(),
			new GooglePlayAvatarLoader()
		};

		public async Task<Sprite> GetAvatarAsync(SocialNetworkType socialNetwork, string id)
		{
			Debug.Log($"Loding avatar for {id} from {socialNetwork}");

			// A null id returns null before the cache is consulted, since it cannot be a
			// dictionary key.
			if (id == null)
			{
				return null;
			}
			else if (avatarsCache.ContainsKey(id))
			{
				return avatarsCache[id];
			}
			var network = SocialManager.Get(socialNetwork);

			if (network == null)
			{
				return null;
			}

			var avatarLoader = loaders.FirstOrDefault(loader => loader.Type == socialNetwork);

			if(avatarLoader == null)
			{
				Debug.LogError($"Can not find avatar loader for Social Network {socialNetwork} - probably, you forget to add it to list of {nameof(loaders)}");
				return null;
			}

			var avatar = await avatarLoader.GetAvatar(id);
			// Failed loads are not cached, so the next call retries.
			if(avatar == null)
			{
				return null;
			}

			var sprite = Sprite.Create(avatar,new Rect(0,0, avatar.width, avatar.height), new Vector2(0.5f, 0.5f),100);

			avatarsCache[id] = sprite;

			return sprite;
		}

		public async Task<Sprite> RefreshAvatarFor(Player player)
		{
			if(player.Avatar == null)
			{
				var sprite = await GetAvatarAsync(player.SocialNetwork, player.NetworkId);
				return sprite;
			}
			else 
			{
				// An avatar already on the player is seeded into the cache so later lookups by
				// that id skip the download.
				avatarsCache[player.NetworkId] = player.Avatar;
				return player.Avatar;
			}
		}

	}
}
