using System.Collections.Generic;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Reads the active config values.
	/// </summary>
	public interface IConfigProvider
	{
		/// <summary>
		/// False when the key has no value.
		/// </summary>
		bool TryGetValue(string key, out string value);

		/// <summary>
		/// The keys that have a value and start with prefix, in ordinal order.
		/// </summary>
		IEnumerable<string> GetKeysByPrefix(string prefix);
	}
}
