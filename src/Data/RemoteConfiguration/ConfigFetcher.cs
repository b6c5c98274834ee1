/*
 * Hands fetching, activation and lookups to whatever IConfigServiceWrapper is set in
 * ServiceWrapper; that property must be set before any call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Fetches and reads config values through its service wrapper (Firebase or Resources).
	/// </summary>
	public class ConfigFetcher : IConfigFetcher, IConfigProvider
	{
		/// <summary>
		/// The first Fetch starts the wrapper's fetch, and every later call returns the same task,
		/// even after it has finished or failed.
		/// </summary>
		private Task<bool> fetching;

		public IConfigServiceWrapper ServiceWrapper { get; set; }

		public Task<bool> Fetch()
		{
			return fetching ?? (fetching = ServiceWrapper.FetchAsync());
		}

		public bool Activate()
		{
			return ServiceWrapper.ActivateFetched();
		}

		public bool TryGetValue(string key, out string value)
		{
			return ServiceWrapper.TryGetValue(key, out value);
		}

		public IEnumerable<string> GetKeysByPrefix(string prefix)
		{
			return ServiceWrapper.GetKeysByPrefix(prefix);
		}

		public override string ToString()
		{
			// Names the wrapper's type, so a log shows which source is in use.
			return ServiceWrapper.GetType().Name;
		}
	}
}
