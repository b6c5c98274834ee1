using Newtonsoft.Json;

namespace GalraLio.MyGym.Data.Person
{
	/// <summary>
	/// A member of the sport club: his sportsman type and, while a training runs, the type it
	/// turns him into.
	/// </summary>
	public class PersonSportsmanData : PersonData
	{
		public SportsmanType sportsmanType;

		/// <summary>
		/// Set while a training runs; the sportsman takes this type when it ends.
		/// </summary>
		public SportsmanType? trainToType;

		[JsonIgnore]
		public SportsmanType currentOrNextSportsmanType { get { return trainToType ?? sportsmanType; } }

		public PersonSportsmanData()
		{
		}

		public PersonSportsmanData(int id, int level, Room.RoomType roomName, SportsmanType sportsmanType)
			: base(id, level, roomName)
		{
			this.sportsmanType = sportsmanType;
		}

		/// <summary>
		/// A visitor who became a sportsman keeps what he was (name, looks, position) and enters
		/// as a new member.
		/// </summary>
		public PersonSportsmanData(PersonVisitorData visitorData, SportsmanType sportsmanType) : base(visitorData)
		{
			this.sportsmanType = sportsmanType;
		}
	}
}
