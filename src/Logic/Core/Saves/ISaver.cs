using GalraLio.MyGym.Logic.Core.Saves.Data;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Moves the game state between the persistent logic and a save.
	/// </summary>
	public interface ISaver
	{
		void LoadFromSave(SaveData saveData);
		SaveData CreateSave();
	}
}
