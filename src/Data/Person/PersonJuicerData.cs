using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// A customer of the juice bar: a visitor who finished his quest and came for juice, with the
	/// data of his juice order.
	/// </summary>
	public class PersonJuicerData : PersonData
	{
		public JuiceQuestData juiceQuestData;

		/// <summary>
		/// True once he started drinking the juice he was served.
		/// </summary>
		public bool drinkStarted;

		public PersonJuicerData()
		{
		}

		public PersonJuicerData(int id, int level, RoomType roomName, JuiceQuestData juiceQuestData)
			: base(id, level, roomName)
		{
			this.juiceQuestData = juiceQuestData;
		}

		public PersonJuicerData(PersonVisitorData visitorData, JuiceQuestData juiceQuestData) : base(visitorData)
		{
			this.juiceQuestData = juiceQuestData;
		}
	}
}
