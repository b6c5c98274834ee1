using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// A gym visitor: the quest he came for (null once it is claimed or he is kicked, and always
	/// in a visited gym).
	/// </summary>
	public class PersonVisitorData : PersonData
	{
		public VisitorQuestData visitorQuestData;

		public PersonVisitorData()
		{
		}

		public PersonVisitorData(int id, int level, RoomType roomName, VisitorQuestData visitorQuestData)
			: base(id, level, roomName)
		{
			this.visitorQuestData = visitorQuestData;
		}

		protected PersonVisitorData(PersonVisitorData other) : base(other)
		{
			visitorQuestData = other.visitorQuestData;
		}
	}
}
