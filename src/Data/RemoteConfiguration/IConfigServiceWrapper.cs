using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// A source of config values keyed by name, as a remote config service keeps them: values are
	/// fetched, then activated, and only activated values are read.
	/// </summary>
	public interface IConfigServiceWrapper
	{
		/// <summary>
		/// True when values were fetched.
		/// </summary>
		Task<bool> FetchAsync();

		/// <summary>
		/// Makes the fetched values the ones read; false when there were none.
		/// </summary>
		bool ActivateFetched();

		bool TryGetValue(string key, out string value);

		IEnumerable<string> GetKeysByPrefix(string prefix);
	}
}
