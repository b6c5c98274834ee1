/*
 * Yields the injected DataTables and then Constraints, always in that order, reading both
 * properties only when the sequence is enumerated.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Core.Social;

namespace GalraLio.MyGym.Data.RemoteConfiguration
{
	/// <summary>
	/// DataTables, then the social constraints.
	/// </summary>
	public class ConfigurableProvider : IConfigurableProvider
	{
		[Inject]
		public DataTables DataTables { get; set; }

		[Inject]
		public Constraints Constraints { get; set; }

		public IEnumerable<object> Configurables
		{
			// An iterator, so the properties are read on each enumeration rather than when the
			// getter is called.
			get
			{
				yield return DataTables;
				yield return Constraints;
			}
		}
	}
}
