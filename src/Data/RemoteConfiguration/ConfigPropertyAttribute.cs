using System;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// Marks a property that ConfigTypeFiller fills from the remote config value under Key (the
	/// property name when no key is given). The value is a CSV table read by the config parser: an
	/// array gets one element per row, a dictionary is keyed by each row's key (see
	/// ConfigPropertyFillerFactory), a string gets the text as it is.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ConfigPropertyAttribute : Attribute
	{
		public string Key { get; set; }
	}

	/// <summary>
	/// Marks a property filled from a JSON value. A multi-config gathers every key that starts with
	/// Key, one array element per key. PostProcessor, an IConfigPostProcessor, runs once the whole
	/// container is filled, if this property was filled.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ConfigJsonPropertyAttribute : ConfigPropertyAttribute
	{
		public bool IsMultiConfig { get; set; }

		public Type PostProcessor { get; set; }
	}
}
