using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.RemoteConfig;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Config values from Firebase Remote Config. Only values that came from the server count: a
	/// key the server does not know reads as absent, so the backup source is used for it.
	/// </summary>
	public class FirebaseRemoteConfigWrapper : IConfigServiceWrapper
	{
		public async Task<bool> FetchAsync()
		{
			// Zero cache expiration: every start asks the server again.
			await FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
			return FirebaseRemoteConfig.Info.LastFetchStatus == LastFetchStatus.Success;
		}

		public bool ActivateFetched()
		{
			return FirebaseRemoteConfig.ActivateFetched();
		}

		public bool TryGetValue(string key, out string value)
		{
			ConfigValue configValue = FirebaseRemoteConfig.GetValue(key);
			if (configValue.Source != ValueSource.RemoteValue)
			{
				value = null;
				return false;
			}

			value = configValue.StringValue;
			return true;
		}

		public IEnumerable<string> GetKeysByPrefix(string prefix)
		{
			return FirebaseRemoteConfig.GetKeysByPrefix(prefix).OrderBy(key => key, StringComparer.Ordinal).ToList();
		}
	}
}
