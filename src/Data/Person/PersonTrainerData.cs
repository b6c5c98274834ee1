using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// A hired trainer: his experience and the ids of the clients in his slots (InvalidId for an
	/// empty slot).
	/// </summary>
	public class PersonTrainerData : PersonData
	{
		public int exp;

		public int[] clientIds;

		public override bool isPlayerControllable { get { return false; } }

		public PersonTrainerData()
		{
		}

		public PersonTrainerData(int id, RoomType roomName, int slotsCount) : base(id, 1, roomName)
		{
			clientIds = new int[slotsCount];
			for (int i = 0; i < clientIds.Length; i++)
				clientIds[i] = InvalidId;
		}
	}
}
