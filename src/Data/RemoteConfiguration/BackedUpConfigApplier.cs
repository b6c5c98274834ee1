using System;
using System.Linq;
using UnityEngine;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Applies a config value from Primary (the remote config) and falls back to Secondary (the
	/// shipped copy) when Primary has no value for the key or its value cannot be applied.
	/// </summary>
	public class BackedUpConfigApplier
	{
		public IConfigProvider Primary { get; set; }

		public IConfigProvider Secondary { get; set; }

		/// <summary>
		/// False when neither source has a value that applies.
		/// </summary>
		public bool Apply(string key, Action<string> apply)
		{
			return TryApply(Primary, key, apply) || TryApply(Secondary, key, apply);
		}

		/// <summary>
		/// Applies the values of all keys that start with keyPrefix, in key order, all from the
		/// first source that has any.
		/// </summary>
		public bool ApplyMulti(string keyPrefix, Action<string[]> apply)
		{
			return TryApplyMulti(Primary, keyPrefix, apply) || TryApplyMulti(Secondary, keyPrefix, apply);
		}

		private static bool TryApply(IConfigProvider provider, string key, Action<string> apply)
		{
			string value;
			if (provider == null || !provider.TryGetValue(key, out value))
			{
				return false;
			}

			try
			{
				apply(value);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("Config '{0}' from {1} could not be applied: {2}", key, provider, e);
				return false;
			}
		}

		private static bool TryApplyMulti(IConfigProvider provider, string keyPrefix, Action<string[]> apply)
		{
			if (provider == null)
			{
				return false;
			}

			string[] keys = provider.GetKeysByPrefix(keyPrefix).ToArray();
			if (keys.Length == 0)
			{
				return false;
			}

			string[] values = keys.Select(key =>
			{
				string value;
				provider.TryGetValue(key, out value);
				return value;
			}).ToArray();

			try
			{
				apply(values);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogErrorFormat("Multi-config '{0}' from {1} could not be applied: {2}", keyPrefix, provider, e);
				return false;
			}
		}
	}
}
