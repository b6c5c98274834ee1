/*
 * Reads another player's save by id. One fixed id loads a bundled resource; any other id is
 * fetched through the server API. Writing always throws.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Shared;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	public class FriendSaveIoWorker : ISaveIoWorker, ISaveIoReader, ISaveIoWriter
	{
		[Inject("Offline")]
		public ISaveIoWorker LocalWorker { get; set; }

		[Inject]
		public IServerApi ServerApi { get; set; }

		public async Task<byte[]> Read(string key = null)
		{
			// A null key throws at once instead of querying the server.
			if (key == null)
			{
				throw new Exception("Can not read friends save, pid is null");
			}

			if (key == "598dd5e2db2900148a31e5a0")
			{
				var path = "Saves/savegame_demo";
				var resource = Resources.Load(path) as TextAsset;
				// A missing resource yields null rather than an exception; otherwise the text is
				// encoded as UTF-16 bytes.
				return resource == null ? null : Encoding.Unicode.GetBytes(resource.text);
			}
			else
			{
				var statusInfo = await ServerApi.GetFriendsSave(key);
				return statusInfo.Result;

			}
		}

		public Task<bool> Write(string key, byte[] data)
		{
			throw new Exception("Saving your friends savefile is forbidden");
		}
	}
}
