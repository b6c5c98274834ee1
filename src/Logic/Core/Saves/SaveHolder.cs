using System.Threading.Tasks;
using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Hands the save chosen at start-up (or for a reload) to the launch of the game scene, which
	/// may ask for it before or after it is chosen. Also keeps a snapshot of the player's own gym
	/// to come back to.
	/// </summary>
	public class SaveHolder
	{
		private SaveData save;
		private bool hasSave;
		private SaveData snapshot;
		private TaskCompletionSource<SaveData> waiting;

		public void SetSave(SaveData saveData)
		{
			// No save (both copies unreadable): the launch keeps waiting behind the error shown.
			if (saveData == null)
				return;

			if (waiting != null)
			{
				var pending = waiting;
				waiting = null;
				pending.SetResult(saveData);
				return;
			}

			save = saveData;
			hasSave = true;
		}

		/// <summary>
		/// Completes with the save set last and takes it out of the holder, so the next launch
		/// waits for a save of its own.
		/// </summary>
		public Task<SaveData> RetreiveAsync()
		{
			if (hasSave)
			{
				var result = save;
				save = null;
				hasSave = false;
				return Task.FromResult(result);
			}

			if (waiting == null)
			{
				waiting = new TaskCompletionSource<SaveData>();
			}
			return waiting.Task;
		}

		/// <summary>
		/// The snapshot stays until the next one replaces it.
		/// </summary>
		public void MakeSnapshot(SaveData saveData)
		{
			snapshot = saveData;
		}

		public void RestoreSnapshot()
		{
			SetSave(snapshot);
		}
	}
}
