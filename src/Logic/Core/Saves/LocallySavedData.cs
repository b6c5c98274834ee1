/*
 * Holds the client and profile ids and persists them through the injected saver. Each setter calls
 * TrySave, which writes only after EnableAutoSave has run and while the game is not read-only.
 * Because of this, restoring the values before auto-save is enabled does not rewrite the file.
 */
using GalraLio.MyGym.Logic.Core;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	public class LocallySavedData
	{
		[Inject] public ILocalDataSaver LocalDataSaver { get; set; }
		[Inject] public Game Game { get; set; }

		public string ClientId { get; private set; }
		public string ProfileId { get; private set; }

		public bool TryRestore()
		{
			return LocalDataSaver.TryRestore(this);
		}

		private bool saveEnabled;

		public void EnableAutoSave()
		{
			saveEnabled = true;
			TrySave();
		}

		public void SetProfileId(string profileId)
		{
			UnityEngine.Debug.Log($"Setting profile ID to {profileId}");
			ProfileId = profileId;
			TrySave();
		}

		private void TrySave()
		{
			if (saveEnabled && !Game.IsReadOnly)
			{
				LocalDataSaver.Save(this);
			}
		}
		
		public void InitWithClientId(string clientId)
		{
			ClientId = clientId;
			TrySave();
		}
	}
}
