/*
 * Reads and writes the client and profile identifiers as a small JSON file, localdata.dat, in a
 * directory each subclass chooses. TryRestore decodes the file as UTF-16 text and pushes the ids
 * into LocallySavedData; any failure becomes a logged warning and a false result. Save writes the
 * same shape and then calls OnFileSaved, a hook for subclasses.
 */
using System;
using System.IO;
using System.Text;
using FileSystem;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	public class LocalDataSave
	{
		[JsonProperty("ClientId")]
		public string ClientId { get; set; }

		[JsonProperty("ProfileId")]
		public string ProfileId { get; set; }
	}

	public abstract class FileLocalDataSaver : ILocalDataSaver
	{
		private const string Filename = "localdata.dat";
		protected string FullPath => DataLocation + Path.DirectorySeparatorChar + Filename;
		protected abstract string DataLocation { get; }
		
		public bool TryRestore(LocallySavedData data)
		{
			try
			{
				var fileBytes = File.ReadAllBytes(FullPath);
				// The decoding must match the Unicode (UTF-16) encoding that Save uses.
				var fileContent = Encoding.Unicode.GetString(fileBytes);

				var save = JsonConvert.DeserializeObject<LocalDataSave>(fileContent);
				data.InitWithClientId(save.ClientId);
				data.SetProfileId(save.ProfileId);
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogWarning($"Got exception: {ex}");
				return false;
			}
			return true;
		}

		public void Save(LocallySavedData data)
		{
			var save = new LocalDataSave
			{
				ClientId = data.ClientId,
				ProfileId = data.ProfileId
			};

			var fileContent = JObject.FromObject(save).ToString();
			FileHelpers.SafeWriteFile(Encoding.Unicode.GetBytes(fileContent), FullPath);
			OnFileSaved();
		}

		protected virtual void OnFileSaved()
		{

		}

	}
}
