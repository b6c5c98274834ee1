using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Persons.Tasks;

namespace GalraLio.MyGym.Logic.Persons
{
	/// <summary>
	/// Somebody walking through the city past the gym: from where he appears straight to where
	/// he disappears, then he is removed.
	/// </summary>
	public class PersonPasserby : Person
	{
		private static readonly string passerbySpawnRoomZoneName = "passerby_spawn";
		private static readonly string passerbyDespawnRoomZoneName = "passerby_despawn";

		public override string spawnRoomZoneName { get { return passerbySpawnRoomZoneName; } }
		public override string despawnRoomZoneName { get { return passerbyDespawnRoomZoneName; } }
		public override string lobbyRoomZoneName { get { return passerbyDespawnRoomZoneName; } }
		public override string idleZoneName { get { return passerbyDespawnRoomZoneName; } }

		public PersonPasserby(PersonPasserbyData personData) : base(personData)
		{
		}

		public static Person Instantiate(PersonData personData, bool strict)
		{
			if (personData.GetType() == typeof(PersonPasserbyData))
				return new PersonPasserby((PersonPasserbyData) personData);

			return null;
		}

		public override void OnPostCreate(EntranceMode entranceMode)
		{
			SetTask(new TaskIdle());
			LeaveRoom();
		}

		/// <summary>
		/// A passer-by saved on his way is still walking away; loading removes him (Person.OnPostLoad
		/// sentences the leaving).
		/// </summary>
		public override void OnLoaded()
		{
			SetTask(new TaskIdle());
		}
	}
}
