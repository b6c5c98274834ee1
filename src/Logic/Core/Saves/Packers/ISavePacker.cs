namespace GalraLio.MyGym.Logic.Core.Saves.Packers
{
	/// <summary>
	/// Turns the JSON text of a save into the bytes the save workers store, and back.
	/// </summary>
	public interface ISavePacker
	{
		byte[] Pack(string json);
		string Unpack(byte[] data);
	}
}
