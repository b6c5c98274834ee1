/*
 * Serves configs from text assets. FetchAsync loads every TextAsset under Resources/Configs into a
 * pending dictionary keyed by asset name. ActivateFetched swaps that dictionary in as the active
 * set. Lookups read only the active set, so until the first activation they find nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// The copy of the configs shipped with the game: one text asset per key under
	/// Resources/Configs, named by the key (Configs/playerLevels.csv, Configs/_balance.json,
	/// Configs/Bank_coins_1.json...).
	/// </summary>
	public class ResourcesConfigWrapper : IConfigServiceWrapper
	{
		public const string ConfigsFolder = "Configs";

		/// <summary>
		/// Null when nothing is waiting to be activated.
		/// </summary>
		private Dictionary<string, string> fetched;
		private Dictionary<string, string> active = new Dictionary<string, string>(StringComparer.Ordinal);

		public Task<bool> FetchAsync()
		{
			fetched = new Dictionary<string, string>(StringComparer.Ordinal);
			foreach (TextAsset asset in Resources.LoadAll<TextAsset>(ConfigsFolder))
			{
				fetched[asset.name] = asset.text;
			}

			// Completes at once; the result is false when the folder holds no text assets.
			return Task.FromResult(fetched.Count > 0);
		}

		public bool ActivateFetched()
		{
			if (fetched == null)
			{
				return false;
			}

			// The pending dictionary becomes the active one, so a second ActivateFetched without a
			// new fetch returns false.
			active = fetched;
			fetched = null;
			return true;
		}

		public bool TryGetValue(string key, out string value)
		{
			return active.TryGetValue(key, out value);
		}

		public IEnumerable<string> GetKeysByPrefix(string prefix)
		{
			// Ordinal matching and sorting; ToList takes a snapshot, so later activations do not
			// change a list already returned.
			return active.Keys.Where(key => key.StartsWith(prefix, StringComparison.Ordinal))
				.OrderBy(key => key, StringComparer.Ordinal).ToList();
		}
	}
}
