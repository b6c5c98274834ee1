using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// Somebody walking past the gym in the city; nobody selects or commands him.
	/// </summary>
	public class PersonPasserbyData : PersonData
	{
		public override bool isSelectable { get { return false; } }

		public override bool isPlayerControllable { get { return false; } }

		public PersonPasserbyData()
		{
		}

		public PersonPasserbyData(int id, RoomType roomName) : base(id, 1, roomName)
		{
		}
	}
}
