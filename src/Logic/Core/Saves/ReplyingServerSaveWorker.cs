using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Network.Requests;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// The save on the game server ("Online"), kept as Base64 of the packed bytes under the
	/// player's client id; the server api sends the client id itself, so the key is not used. The
	/// answer of each request decides the result: no save stored reads as null, any other failure
	/// (no server, a refused or bad answer) throws on Read and gives false on Write.
	/// </summary>
	public class ReplyingServerSaveWorker : ISaveIoWorker
	{
		[Inject]
		public IServerApi ServerApi { get; set; }

		public async Task<byte[]> Read(string key = null)
		{
			var response = await ServerApi.GetProfileAsync();
			if (response.IsOk)
			{
				return Convert.FromBase64String(response.Result.save);
			}

			if (!response.HasGenericErrors && response.Status == GetProfileDataStatus.NotFound)
			{
				return null;
			}

			throw new Exception($"Can not read the save from the server, error {response.ErrorCode}");
		}

		public async Task<bool> Write(string key, byte[] data)
		{
			var response = await ServerApi.PostProfileAsync(Convert.ToBase64String(data));
			if (!response.IsOk)
			{
				UnityEngine.Debug.LogWarning($"Can not write the save to the server, error {response.ErrorCode}");
			}
			return response.IsOk;
		}
	}
}
