using System.Collections.Generic;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Data.BalanceData
{
	public class StorageBalance
	{
		/// <summary>
		/// The resources the storage accepts; one missing here is disabled.
		/// </summary>
		public Dictionary<StorableType, ResourceBalance> Resources;

		public class ResourceBalance
		{
			/// <summary>
			/// Analytics category of the money events of this resource.
			/// </summary>
			public string category;
		}
	}
}
