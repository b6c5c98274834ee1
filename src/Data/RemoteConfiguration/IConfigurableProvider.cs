using System.Collections.Generic;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// The objects whose config properties are filled when the configs are applied.
	/// </summary>
	public interface IConfigurableProvider
	{
		IEnumerable<object> Configurables { get; }
	}
}
