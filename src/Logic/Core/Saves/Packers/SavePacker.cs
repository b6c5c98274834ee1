using System.Text;

namespace GalraLio.MyGym.Logic.Core.Saves.Packers
{
	/// <summary>
	/// Stores the save as UTF-16 text, the form of the built-in demo save (Saves/savegame_demo)
	/// that FriendSaveIoWorker hands over as is.
	/// </summary>
	public class SavePacker : ISavePacker
	{
		public byte[] Pack(string json)
		{
			return Encoding.Unicode.GetBytes(json);
		}

		public string Unpack(byte[] data)
		{
			return Encoding.Unicode.GetString(data);
		}
	}
}
