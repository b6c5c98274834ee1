using System.IO;
using UnityEngine;

namespace FileSystem
{
	/// <summary>
	/// Where the game keeps its files on the device.
	/// </summary>
	public static class ResourcePaths
	{
		public static class Persistent
		{
			/// <summary>
			/// The local save, written by LocalSaveWorker.
			/// </summary>
			public static string SaveFullPath => Path.Combine(Application.persistentDataPath, "savegame.dat");
		}

		public static class Network
		{
			/// <summary>
			/// The ids kept by older builds, which LocalNetworkData converts on start-up.
			/// </summary>
			public static string networkDataFullPath => Path.Combine(Application.persistentDataPath, "netdata.dat");
		}
	}
}
