using System.Threading.Tasks;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Reads the packed bytes of a save; the key names the save (a client or profile id) where the
	/// source holds more than one. A missing save reads as null.
	/// </summary>
	public interface ISaveIoReader
	{
		Task<byte[]> Read(string key = null);
	}

	/// <summary>
	/// Writes the packed bytes of a save and tells whether they were stored.
	/// </summary>
	public interface ISaveIoWriter
	{
		Task<bool> Write(string key, byte[] data);
	}

	/// <summary>
	/// A place the save is kept in and read back from: the device ("Offline"), the game server
	/// ("Online") or a friend's gym ("Friend").
	/// </summary>
	public interface ISaveIoWorker : ISaveIoReader, ISaveIoWriter
	{
	}
}
