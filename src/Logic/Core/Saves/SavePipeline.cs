using System;
using System.Threading.Tasks;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Core.Saves.Packers;
using GalraLio.MyGym.Logic.Core.Saves.Parsers;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// The read side of a save: bytes from a reader, unpacked to JSON, upgraded and parsed into a
	/// model. The write side is WriteSaveCommand (parser, packer, workers).
	/// </summary>
	public class SavePipeline
	{
		[Inject]
		public ISavePacker SavePacker { get; set; }

		[Inject]
		public ISaveParser SaveParser { get; set; }

		/// <summary>
		/// No stored save gives an empty result; a save that cannot be read or parsed gives a result
		/// with errors and no model.
		/// </summary>
		public async Task<SaveParsingResult> GetSaveModelAsync(ISaveIoReader reader, string clientId = null)
		{
			try
			{
				var data = await reader.Read(clientId);
				if (data == null)
				{
					return SaveParsingResult.Empty;
				}

				return new SaveParsingResult(SaveParser.FromJson(SavePacker.Unpack(data)), false);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError($"Could not read the save from {reader.GetType().Name}: {e}");
				return new SaveParsingResult(null, true);
			}
		}

		public string ToJson(SaveModel model)
		{
			return SaveParser.ToJson(model);
		}
	}
}
