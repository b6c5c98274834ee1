namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Keeps the client and profile ids of LocallySavedData between launches.
	/// </summary>
	public interface ILocalDataSaver
	{
		bool TryRestore(LocallySavedData data);
		void Save(LocallySavedData data);
	}
}
