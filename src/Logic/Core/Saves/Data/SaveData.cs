/*
 * Wraps a parsed SaveModel together with its source: local, remote or initial. Each subclass
 * overrides the IsLocalSave or IsInitial flag. Built from a SaveParsingResult, it also copies the
 * parse error flag; built directly from a model, HasErrors stays false.
 */
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;

namespace GalraLio.MyGym.Logic.Core.Saves.Data
{
	public abstract class SaveData
	{
		protected SaveData(SaveParsingResult result)
		{
			Result = result.SaveModel;
			HasErrors = result.HasErrors;
		}

		protected SaveData(SaveModel model)
		{
			Result = model;
		}

		public virtual bool IsLocalSave => false;
		public virtual bool IsInitial => false;
		public SaveModel Result { get; set; }
		public bool IsEmpty => Result == null;
		public bool HasErrors { get; private set; }

		public bool SaveCameFromNewerBuild => Result != null && Result.CameFromNewBuild;
	}

	public class LocalSaveData : SaveData
	{
		public LocalSaveData(SaveParsingResult result) : base(result)
		{
		}

		public LocalSaveData(SaveModel model) : base(model)
		{
		}

		public override bool IsLocalSave => true;
	}

	public class RemoteSaveData : SaveData
	{
		public RemoteSaveData(SaveParsingResult result) : base(result)
		{
		}

		public RemoteSaveData(SaveModel model) : base(model)
		{
		}
	}

	public class InitialSaveData : SaveData
	{
		/// <summary>
		/// Starts from SaveParsingResult.Empty, so Result and HasErrors take their values from that
		/// empty result.
		/// </summary>
		public InitialSaveData() : base(SaveParsingResult.Empty)
		{
		}

		public override bool IsInitial => true;
	}
}
